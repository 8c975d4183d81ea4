// Stand-in for Unity's 2D physics: box and circle colliders, Rigidbody2D, trigger messages
// between overlapping colliders, RaycastAll and the layer table.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    /// <summary>
    /// Rigidbody2D has no state or simulation here. It only marks a collider, on its own object or
    /// a child, as able to raise trigger messages, unlike Unity, where it moves objects under
    /// gravity and collisions.
    /// </summary>
    public class Rigidbody2D : Component { }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 Center => (Vector2)transform.TransformPoint(offset);
        internal Vector2 Scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        public abstract Bounds bounds { get; }
        internal abstract bool OverlapPoint(Vector2 p);
        // Entry distance along a ray from origin (0 when origin is inside), or null when missed.
        internal abstract float? Ray(Vector2 origin, Vector2 dir, float distance);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get { var c = Center; var s = Scale; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x * s.x, size.y * s.y, 0)); }
        }
        internal override bool OverlapPoint(Vector2 p)
        {
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
        internal override float? Ray(Vector2 o, Vector2 d, float distance)
        {
            if (OverlapPoint(o)) return 0;
            var b = bounds;
            float tmin = 0, tmax = distance;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return null; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius => radius * Math.Max(Scale.x, Scale.y);
        public override Bounds bounds
        {
            get { var c = Center; float r = WorldRadius; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2 * r, 2 * r, 0)); }
        }
        internal override bool OverlapPoint(Vector2 p) => (p - Center).magnitude <= WorldRadius;
        internal override float? Ray(Vector2 o, Vector2 d, float distance)
        {
            if (OverlapPoint(o)) return 0;
            Vector2 m = o - Center;
            float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 && t <= distance ? t : (float?)null;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
    }

    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// The layer names are fixed in this table, unlike Unity, which reads them from the
        /// project's tag and layer settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "Stage", "MyLine" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> Colliders() => Engine.LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool HasBody(Collider2D c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<Rigidbody2D>() != null) return true;
            return false;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D) (a, b) = (b, a);
            var ba = a.bounds;
            if (b is CircleCollider2D c)
            {
                var p = c.Center;
                float nx = Mathf.Clamp(p.x, ba.min.x, ba.max.x), ny = Mathf.Clamp(p.y, ba.min.y, ba.max.y);
                return (new Vector2(nx, ny) - p).magnitude <= c.WorldRadius;
            }
            var bb = b.bounds;
            return ba.min.x <= bb.max.x && bb.min.x <= ba.max.x && ba.min.y <= bb.max.y && bb.min.y <= ba.max.y;
        }

        // Trigger messages between overlapping enabled colliders where one of the pair has a body.
        internal static void Step()
        {
            var cs = Colliders();
            var bodies = cs.Select(HasBody).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if ((bodies[i] || bodies[j]) && cs[i].gameObject != cs[j].gameObject && Overlap(cs[i], cs[j]))
                        now.Add((cs[i], cs[j]));
            // Every overlapping pair gets OnTrigger messages, because colliders here have no
            // isTrigger flag, and OnCollision messages are never sent. Unity sends trigger
            // messages only when a collider of the pair is a trigger, and collision messages
            // otherwise.
            foreach (var p in now)
                Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            // No exit message is sent when a collider of the pair was disabled, deactivated or
            // destroyed, unlike Unity, whose default setting sends OnTriggerExit2D in that case.
            foreach (var p in touching)
                if (!now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)) Send(p, "OnTriggerExit2D");
            touching = now;
        }
        static bool Alive(Collider2D c) => c && c.enabled && c.gameObject.activeInHierarchy;
        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            if (Alive(p.a) && Alive(p.b)) Engine.SendMessage(p.a.gameObject, message, p.b, false);
            if (Alive(p.a) && Alive(p.b)) Engine.SendMessage(p.b.gameObject, message, p.a, false);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.magnitude > 0 ? direction / direction.magnitude : direction;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var t = c.Ray(origin, d, distance);
                if (t.HasValue) hits.Add(new RaycastHit2D { point = origin + d * t.Value, distance = t.Value, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
