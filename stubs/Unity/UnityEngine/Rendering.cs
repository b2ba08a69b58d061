// Stands in for Unity's Camera, renderers, Material, Sprite, SpriteAtlas, Animation, audio, Canvas, ScriptableObject, RectTransformUtility (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public sealed class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f;
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float aspect => (float)Screen.width / Screen.height;

        static IEnumerable<Camera> Live => World.tracked.OfType<Camera>().Where(c => c.isActiveAndEnabled && c.go.inScene);
        // The first enabled camera tagged MainCamera, else the first camera.
        public static Camera main => Live.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? Live.FirstOrDefault();

        float HalfHeight(float dist) => orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float hh = HalfHeight(p.z), hw = hh * aspect;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * hw, (p.y / Screen.height * 2f - 1f) * hh, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            float hh = HalfHeight(local.z), hw = hh * aspect;
            if (hh == 0) return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
            return new Vector3((local.x / hw + 1f) * 0.5f * Screen.width, (local.y / hh + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }
        internal Material(string name) { this.name = name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetInt(string n, int v) => floats[n] = v;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : Color.white;
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Every sprite here has this fixed 100 by 100 rect and 100 pixels per unit, unlike Unity,
        /// which takes both from the sprite's texture and import settings.
        /// </summary>
        public Rect rect { get; internal set; } = new Rect(0, 0, 100, 100);
        public float pixelsPerUnit { get; internal set; } = 100f;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        int materialOwner;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; materialOwner = 0; } }
        // Reading .material gives this renderer its own copy, as in Unity.
        public Material material
        {
            get
            {
                if (materialOwner != id) { m_Material = m_Material != null ? new Material(m_Material) : new Material("Default-Material"); materialOwner = id; }
                return m_Material;
            }
            set { m_Material = value; materialOwner = id; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };
        public int positionCount
        {
            get => m_Positions.Count;
            set { while (m_Positions.Count < value) m_Positions.Add(Vector3.zero); if (value >= 0 && value < m_Positions.Count) m_Positions.RemoveRange(value, m_Positions.Count - value); }
        }
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, m_Positions.Count); i++) m_Positions[i] = positions[i]; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Loop;
    }
    public sealed class AnimationState
    {
        float t0;
        bool on;
        internal AnimationState(AnimationClip clip) { this.clip = clip; }
        public AnimationClip clip { get; }
        public string name => clip.name;
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get => clip.wrapMode; set => clip.wrapMode = value; }
        public float length => clip.length;
        public bool enabled { get => on; set { if (value && !on) t0 = Time.time; on = value; } }
        public float time { get => on ? (Time.time - t0) * speed : 0f; set { t0 = Time.time - (speed == 0 ? 0 : value / speed); } }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
        internal bool Playing => on && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
    }
    // States are made on demand for any clip name (no clip data exists here); they loop unless the clip says otherwise.
    public sealed class Animation : Behaviour

    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState(clip != null && clip.name == name ? clip : new AnimationClip { name = name });
                return s;
            }
        }
        public bool isPlaying => states.Values.Any(s => s.Playing);
        public bool Play() => clip != null ? Play(clip.name) : states.Count > 0 && Play(states.Keys.First());
        public bool Play(string name)
        {
            if (!gameObject.activeInHierarchy) return false;
            foreach (var s in states.Values) s.enabled = false;
            var st = this[name];
            st.enabled = true; st.time = 0;
            return true;
        }
        public void Stop() { foreach (var s in states.Values) s.enabled = false; }
        /// <summary>
        /// This does nothing here, unlike Unity, which applies the current pose of the playing
        /// states to the object.
        /// </summary>
        public void Sample() { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }
    // A sound a device would play is reported as a device line "sound <clip name>".
    public sealed class AudioSource : Behaviour
    {
        float started = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => started >= 0 && clip != null && (loop || Time.time < started + clip.length);
        bool Audible => isActiveAndEnabled && !mute && volume > 0f;
        public void Play() { if (clip == null || !isActiveAndEnabled) return; started = Time.time; if (Audible) DeviceLog.Write("sound " + clip.name); }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null && Audible && volumeScale > 0f) DeviceLog.Write("sound " + c.name); }
        public void Stop() => started = -1f;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    // A root screen-space canvas drives its RectTransform each frame as Unity does: screen-sized, and placed in front of
    // its camera (ScreenSpaceCamera) or at screen pixels (overlay).
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        internal void Drive()
        {
            if (renderMode == RenderMode.WorldSpace || !isActiveAndEnabled || !isRootCanvas || !(transform is RectTransform rt)) return;
            float sf = scaleFactor > 0 ? scaleFactor : 1f, w = Screen.width, h = Screen.height, s = sf;
            rt.sizeDelta = new Vector2(w / sf, h / sf);
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            var cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            if (cam == null) { rt.position = new Vector3(w / 2, h / 2, 0); rt.rotation = Quaternion.identity; }
            else
            {
                float worldH = cam.orthographic ? 2 * cam.orthographicSize : 2 * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                s = worldH * sf / h;
                rt.position = cam.transform.position + cam.transform.forward * planeDistance;
                rt.rotation = cam.transform.rotation;
            }
            var ps = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(s / ps.x, s / ps.y, s / ps.z);
        }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            foreach (var m in new[] { "Awake", "OnEnable" })
            {
                var mi = World.FindMethod(type, m, 0);
                if (mi != null) try { mi.Invoke(so, BindingFlags.DoNotWrapExceptions, null, null, null); } catch (Exception e) { Debug.LogException(e); }
            }
            return so;
        }
    }

    public static class RectTransformUtility
    {
        static Vector3 ToWorld(RectTransform rect, Vector2 sp, Camera cam)
            => cam == null ? new Vector3(sp.x, sp.y, rect.position.z) : cam.ScreenToWorldPoint(new Vector3(sp.x, sp.y, rect.position.z - cam.transform.position.z));
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ToWorld(rect, screenPoint, cam));
            // The result is always true here, and with a camera the point is taken at the rect's
            // depth, unlike Unity, which casts a ray onto the rect's plane and returns false when
            // that ray misses it.
            return true;
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<string> names;
        public SpriteAtlas() { names = new List<string>(); }
        internal SpriteAtlas(string name, IEnumerable<string> sprites) { this.name = name; names = sprites?.ToList() ?? new List<string>(); }
        /// <summary>
        /// The returned sprite carries only its name and the fixed default rect and pixels per
        /// unit, not the packed sprite's data as in Unity.
        /// </summary>
        public Sprite GetSprite(string name) => names.Contains(name) ? new Sprite { name = name } : null;
    }
}
