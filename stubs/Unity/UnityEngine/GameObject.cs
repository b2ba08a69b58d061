// Stands in for Unity's UnityEngine.GameObject (hierarchy membership, activation, components, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool inScene;          // part of the scene (not a prefab asset): gets lifecycle, found by Find
        internal bool dontDestroy;      // root kept across single-mode scene loads
        internal Newtonsoft.Json.Linq.JObject layoutNode; // set for objects built from a layout: Instantiate builds it anew
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, false) { }
        public GameObject(string name, params Type[] components) : this(name, true, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool scene, bool rect)
        {
            this.name = name;
            var tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            inScene = scene;
            if (scene) World.roots.Add(this);
        }

        public Transform transform => components.Count > 0 ? (Transform)components[0] : null;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted and null becomes "Untagged", unlike Unity, which throws when the
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored here, unlike Unity, which logs an error and keeps the old layer for
        /// values outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = inScene && activeInHierarchy;
            activeSelfFlag = value;
            bool now = inScene && activeInHierarchy;
            if (now && !was) World.Activate(this);
            else if (was && !now) World.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                return RectTransform.Replace(transform);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = World.NewComponent(type, this);
            components.Add(c);
            World.Register(c);
            if (inScene && activeInHierarchy && c is MonoBehaviour mb) World.AwakeEnable(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => Descendants(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || !inScene)
                {
                    var c = t.gameObject.GetComponent(type);
                    if (c != null) return c;
                }
            return null;
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && inScene && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray())
                foreach (var g in ch.gameObject.Descendants(includeInactive)) yield return g;
        }

        // "A/B/C" walks the hierarchy; a name alone matches any active object; a leading '/' anchors at a root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var root in World.roots.ToArray())
            {
                if (!root.inScene || !root.activeSelfFlag) continue;
                var starts = rooted ? new[] { root } : root.Descendants(false);
                foreach (var start in starts)
                {
                    if (start.name != parts[0]) continue;
                    var t = start.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i], true);
                    if (t != null) return t.gameObject;
                }
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
            => World.AllSceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }
}
