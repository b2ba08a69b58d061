// Stands in for Unity's UnityEngine.Transform and RectTransform (hierarchy, local/world TRS, rect layout).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lpos, lscale = Vector3.one;
        Quaternion lrot = Quaternion.identity;

        internal Transform() { }
        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => parentT == null ? lpos : parentT.TransformPoint(lpos);
            set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : parentT.rotation * lrot;
            set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);
        /// <summary>
        /// Only a getter here, while Unity's Transform.forward can also be set, which turns the
        /// transform so its blue axis faces the given direction.
        /// </summary>
        public Vector3 forward { get => rotation * Vector3.forward; }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lpos + lrot * Vector3.Scale(lscale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lrot) * (p - lpos), lscale);
        }
        static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/')) { t = t.FindChild(part, false); if (t == null) return null; }
            return t;
        }
        internal Transform FindChild(string n, bool activeOnly)
        {
            foreach (var c in children) if (c.go.name == n && (!activeOnly || c.go.activeSelfFlag)) return c;
            return null;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t != null; t = t.parentT) if (t == this) { Debug.LogError("Cannot parent a transform to its own child"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasActive = go.inScene && go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else World.roots.Remove(go);
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                if (p.go.inScene && !go.inScene) World.JoinScene(go);
            }
            else if (go.inScene) World.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                lscale = p == null ? ws : Div(ws, p.lossyScale);
            }
            bool nowActive = go.inScene && go.activeInHierarchy;
            if (nowActive && !wasActive) World.Activate(go);
            else if (wasActive && !nowActive) World.Deactivate(go);
        }

        internal void CopyFrom(Transform o)
        {
            lpos = o.lpos; lrot = o.lrot; lscale = o.lscale; parentT = o.parentT;
            children.AddRange(o.children);
            foreach (var c in children) c.parentT = this;
            if (parentT != null) parentT.children[parentT.children.IndexOf(o)] = this;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        Vector2 amin = new Vector2(0.5f, 0.5f), amax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100, 100);

        public Vector2 anchorMin { get => amin; set { var a = anchoredPosition; amin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => amax; set { var a = anchoredPosition; amax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => piv; set { var a = anchoredPosition; piv = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get => size; set => size = value; }

        Rect ParentRect => parentT is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorRef()
        {
            var pr = ParentRect;
            var a = new Vector2(Mathf.LerpUnclamped(amin.x, amax.x, piv.x), Mathf.LerpUnclamped(amin.y, amax.y, piv.y));
            return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
        }
        // Unity: localPosition.xy = parent rect min + parent size * lerp(anchorMin, anchorMax, pivot) + anchoredPosition
        public Vector2 anchoredPosition
        {
            get { var r = AnchorRef(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = AnchorRef(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var s = new Vector2(pr.width * (amax.x - amin.x) + size.x, pr.height * (amax.y - amin.y) + size.y);
                return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y);
            }
        }

        internal static RectTransform Replace(Transform old)
        {
            var go = old.gameObject;
            World.pendingOwner = go;
            var rt = new RectTransform();
            World.pendingOwner = null;
            rt.CopyFrom(old);
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }
    }
}
