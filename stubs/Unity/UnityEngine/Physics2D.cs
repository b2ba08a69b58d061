// Stands in for Unity's 2D physics: Rigidbody2D, Circle/BoxCollider2D, RaycastHit2D and a simple settling step (Physics2D).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        internal bool Moves => gameObject.activeInHierarchy && gameObject.inScene;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);
        internal bool Live => isActiveAndEnabled && gameObject.inScene;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal float Angle => transform.eulerAngles.z * Mathf.Deg2Rad;
        internal static Vector2 Rot(Vector2 v, float a) => new Vector2(v.x * Mathf.Cos(a) - v.y * Mathf.Sin(a), v.x * Mathf.Sin(a) + v.y * Mathf.Cos(a));
        internal abstract float Radius { get; }               // as a circle (dynamic bodies)
        internal abstract bool Contains(Vector2 p);
        internal abstract bool Push(ref Vector2 c, float r, Vector2 from); // moves a circle at c (coming from `from`) out of this shape
        internal abstract float Ray(Vector2 o, Vector2 d, out Vector2 normal); // distance along unit d, or -1
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= Radius * Radius;
        internal override bool Push(ref Vector2 c, float r, Vector2 from)
        {
            var d = c - Center; float min = r + Radius, m = d.magnitude;
            if (m >= min) return false;
            c = Center + (m < 1e-6f ? Vector2.up : d / m) * min;
            return true;
        }
        internal override float Ray(Vector2 o, Vector2 d, out Vector2 normal)
        {
            var f = o - Center; float b = Vector2.Dot(f, d), cc = f.sqrMagnitude - Radius * Radius, disc = b * b - cc;
            normal = Vector2.zero;
            if (disc < 0) return -1;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0) return -1;
            normal = (o + d * t - Center).normalized;
            return t;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2f; } }
        /// <summary>
        /// A box on a moving body collides with other bodies and walls as a circle of its shorter
        /// half side, unlike Unity, which keeps the box shape for dynamic bodies.
        /// </summary>
        internal override float Radius => Math.Min(Half.x, Half.y);
        Vector2 ToLocal(Vector2 p) => Rot(p - Center, -Angle);
        internal override bool Contains(Vector2 p) { var l = ToLocal(p); var h = Half; return Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y; }
        internal override bool Push(ref Vector2 c, float r, Vector2 from)
        {
            var l = ToLocal(c); var h = Half;
            var q = new Vector2(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y));
            if (q == l)
            {
                // centre inside: leave by the side it came from, else by the nearest side
                var f = ToLocal(from);
                float ox = Math.Abs(f.x) - h.x, oy = Math.Abs(f.y) - h.y;
                bool alongX = ox > 0 || oy > 0 ? ox > oy : h.x - Math.Abs(l.x) < h.y - Math.Abs(l.y);
                var side = ox > 0 || oy > 0 ? f : l;
                l = alongX ? new Vector2(Mathf.Sign(side.x) * (h.x + r), l.y) : new Vector2(l.x, Mathf.Sign(side.y) * (h.y + r));
            }
            else
            {
                var d = l - q; float m = d.magnitude;
                if (m >= r) return false;
                l = q + d / m * r;
            }
            c = Center + Rot(l, Angle);
            return true;
        }
        internal override float Ray(Vector2 o, Vector2 d, out Vector2 normal)
        {
            var lo = ToLocal(o); var ld = Rot(d, -Angle); var h = Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; Vector2 n = Vector2.zero;
            normal = Vector2.zero;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > h[i]) return -1; continue; }
                float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; n = Vector2.zero; n[i] = -Math.Sign(ld[i]); }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return -1;
            normal = Rot(n, Angle);
            return tmin;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static int velocityIterations { get; set; } = 8;

        static IEnumerable<Collider2D> Colliders(bool triggers) => World.tracked.OfType<Collider2D>().Where(c => c.Live && (triggers || !c.isTrigger));

        // First collider hit: one containing the origin (nearest centre) first, else the nearest along the ray.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        /// <summary>
        /// The layer mask is ignored here and every live collider is tested, unlike Unity, which
        /// skips colliders whose layer is not in the mask.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -5)
        {
            var all = Colliders(queriesHitTriggers).ToList();
            if (queriesStartInColliders)
            {
                var inside = all.Where(c => c.Contains(origin)).OrderBy(c => (c.Center - origin).sqrMagnitude).FirstOrDefault();
                if (inside != null) return new RaycastHit2D { collider = inside, point = origin, normal = -direction.normalized };
            }
            var best = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f) return best;
            var d = direction.normalized; float bt = distance;
            foreach (var c in all)
            {
                float t = c.Ray(origin, d, out var n);
                if (t >= 0 && t <= bt) { bt = t; best = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance }; }
            }
            return best;
        }

        // Position-based step: gravity, then circles pushed apart and out of static shapes. A body moves at most
        // MaxStep per frame, so overlapping spawns separate over a few frames and nothing passes through a wall.
        const float MaxStep = 0.4f, Friction = 0.9f;
        internal static void Tick(float dt)
        {
            if (dt <= 0) return;
            var bodies = new List<(Rigidbody2D b, Collider2D c, Vector2 p0, float r)>();
            var statics = new List<Collider2D>();
            foreach (var c in Colliders(false))
            {
                var rb = c.attachedRigidbody;
                // Only the first collider found for each body takes part in the step; Unity
                // simulates every collider attached to a body.
                if (rb != null && rb.Moves) { if (!bodies.Any(x => x.b == rb)) bodies.Add((rb, c, c.Center, c.Radius)); }
                else statics.Add(c);
            }
            int n = bodies.Count;
            if (n == 0) return;
            var p = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                var b = bodies[i].b;
                var v = b.velocity + gravity * dt;
                p[i] = bodies[i].p0 + Vector2.ClampMagnitude(v * dt, MaxStep);
            }
            for (int it = 0; it < velocityIterations; it++)
                for (int i = 0; i < n; i++)
                {
                    for (int j = i + 1; j < n; j++)
                    {
                        var d = p[j] - p[i]; float min = bodies[i].r + bodies[j].r, m2 = d.sqrMagnitude;
                        if (m2 >= min * min) continue;
                        float m = Mathf.Sqrt(m2);
                        var dir = m < 1e-6f ? Vector2.right : d / m;
                        p[i] -= dir * (min - m) / 2; p[j] += dir * (min - m) / 2;
                    }
                    foreach (var s in statics) s.Push(ref p[i], bodies[i].r, bodies[i].p0);
                }
            for (int i = 0; i < n; i++)
            {
                var (b, c, p0, r) = bodies[i];
                p[i] = p0 + Vector2.ClampMagnitude(p[i] - p0, MaxStep);
                foreach (var s in statics) s.Push(ref p[i], r, p0);
                var v = (p[i] - p0) / dt;
                // Horizontal speed loses a tenth every step, whether or not the body touches
                // anything, unlike Unity, where friction acts only at contacts and drag is set per
                // body.
                v.x *= Friction;
                b.velocity = v.sqrMagnitude < 0.01f ? Vector2.zero : v;
                var t = b.transform;
                t.position = new Vector3(t.position.x + p[i].x - p0.x, t.position.y + p[i].y - p0.y, t.position.z);
            }
        }
    }
}
