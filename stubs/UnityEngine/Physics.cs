// Stand-in for the Unity engine: layers, box colliders, Rigidbody2D, raycasts and a plain 2D physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Layer bit mask, with the project's layer table.</summary>
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        /// <summary>
        /// The built-in layers 1, 2 and 4 have no names here, so LayerToName gives an empty string
        /// and NameToLayer gives -1 for them, unlike Unity, where those built-in layers always
        /// exist.
        /// </summary>
        static readonly string[] names = { "Default", null, null, null, null, "UI", null, null, "Props", "Ground", "Character",
            null, null, null, "CharacterProjectile", "EnemyProjectile", "MapDoor", "Enemy" };
        public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }

    /// <summary>Collider base; Collider2D derives from it so Physics.Raycast can report 2D boxes too.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual void Bounds(out Vector3 lo, out Vector3 hi) { lo = hi = transform.position; }
    }

    /// <summary>3D box (axis-aligned, rotation ignored).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override void Bounds(out Vector3 lo, out Vector3 hi)
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, center);
            Vector3 h = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2;
            lo = c - h; hi = c + h;
        }
    }

    /// <summary>2D collider base.</summary>
    public class Collider2D : Collider
    {
        internal readonly long id = ++Physics2D.count;
        public Vector2 offset;
        public Collider2D() { Physics2D.Init(); }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    /// <summary>2D box (axis-aligned, rotation ignored); reaches from its z to +infinity in depth.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override void Bounds(out Vector3 lo, out Vector3 hi)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            float cx = p.x + s.x * offset.x, cy = p.y + s.y * offset.y, hx = Math.Abs(s.x * size.x) / 2, hy = Math.Abs(s.y * size.y) / 2;
            lo = new Vector3(cx - hx, cy - hy, p.z); hi = new Vector3(cx + hx, cy + hy, float.PositiveInfinity);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>2D body moved by the physics step (velocity, gravity, forces).</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1, gravityScale = 1;
        public Vector2 velocity;
        internal Vector2 force;
        public Rigidbody2D() { Physics2D.Init(); }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity, which also turns the body
        /// when the force acts away from its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) { this.force += force; }
        public void Sleep() { velocity = Vector2.zero; }
    }

    /// <summary>What OnCollisionEnter2D receives.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    /// <summary>3D queries: nearest 3D BoxCollider, else nearest 2D box.</summary>
    public static class Physics
    {
        /// <summary>
        /// Unity's 3D raycast never hits a Collider2D and misses a collider that contains the
        /// origin. This stub returns a 2D box whenever no 3D box is hit, and reports a box
        /// containing the origin as a hit at distance 0. Any 3D box hit also wins over a nearer 2D
        /// box.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            Collider c = (Collider)Physics2D.Cast(Object.AllComponents<BoxCollider>(), ray.origin, ray.direction, 3, maxDistance, layerMask, out float t, out _)
                ?? Physics2D.Cast(Object.AllComponents<BoxCollider2D>(), ray.origin, ray.direction, 3, maxDistance, layerMask, out t, out _);
            hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
            return c != null;
        }
    }

    /// <summary>2D queries, layer collision matrix and the physics step run before each Update.</summary>
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static long count;
        static bool on;
        static readonly int[] ignore = new int[32];
        static HashSet<long> contacts = new HashSet<long>();

        static Physics2D()
        {
            // Projectiles pass their own side and each other; props boxes ignore projectiles and each other.
            int[] pairs = { 10, 14, 17, 15, 14, 14, 14, 15, 15, 15, 8, 8, 8, 14, 8, 15 };
            for (int i = 0; i < pairs.Length; i += 2) IgnoreLayerCollision(pairs[i], pairs[i + 1]);
        }

        internal static void Init() { if (!on) { on = true; PlayerLoop.Physics += Step; } }

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true)
        {
            if (ignore) { Physics2D.ignore[a] |= 1 << b; Physics2D.ignore[b] |= 1 << a; }
            else { Physics2D.ignore[a] &= ~(1 << b); Physics2D.ignore[b] &= ~(1 << a); }
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            Vector2 d = direction.normalized;
            Collider2D c = Cast(Object.AllComponents<BoxCollider2D>(), origin, d, 2, distance, layerMask, out float t, out int ax);
            if (c == null) return default;
            Vector2 n = ax < 0 ? -d : ax == 0 ? new Vector2(-Math.Sign(d.x), 0) : new Vector2(0, -Math.Sign(d.y));
            return new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance };
        }

        static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>Nearest collider hit by the ray on the first `dims` axes; t = entry distance (0 if it starts inside), ax = entry axis (-1 inside).</summary>
        internal static T Cast<T>(IEnumerable<T> cs, Vector3 o, Vector3 d, int dims, float max, int mask, out float t, out int ax) where T : Collider
        {
            T best = null; t = 0; ax = -1;
            foreach (T c in cs)
            {
                if (!Live(c) || (mask >> c.gameObject.layer & 1) == 0) continue;
                c.Bounds(out Vector3 lo, out Vector3 hi);
                float t0 = 0, t1 = max; int a0 = -1; bool hit = true;
                for (int i = 0; i < dims && hit; i++)
                {
                    float oi = C(o, i), di = C(d, i), l = C(lo, i), h = C(hi, i);
                    if (Math.Abs(di) < 1e-9f) { hit = oi >= l && oi <= h; continue; }
                    float a = (l - oi) / di, b = (h - oi) / di;
                    if (a > b) (a, b) = (b, a);
                    if (a > t0) { t0 = a; a0 = i; }
                    if (b < t1) t1 = b;
                    hit = t0 <= t1;
                }
                if (hit && (best == null || t0 < t)) { best = c; t = t0; ax = a0; }
            }
            return best;
        }

        struct Box
        {
            public float x0, y0, x1, y1;
            public Box(Vector3 lo, Vector3 hi) { x0 = lo.x; y0 = lo.y; x1 = hi.x; y1 = hi.y; }
            public Box Shift(Vector2 d) => new Box { x0 = x0 + d.x, y0 = y0 + d.y, x1 = x1 + d.x, y1 = y1 + d.y };
            public Box Union(Box b) => new Box { x0 = Math.Min(x0, b.x0), y0 = Math.Min(y0, b.y0), x1 = Math.Max(x1, b.x1), y1 = Math.Max(y1, b.y1) };
            public bool Touches(Box b, float e) => x0 < b.x1 + e && b.x0 < x1 + e && y0 < b.y1 + e && b.y0 < y1 + e;
        }

        static bool Dyn(Rigidbody2D r) => r != null && r.bodyType == RigidbodyType2D.Dynamic;

        static void Step(float dt)
        {
            var moved = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D r in new List<Rigidbody2D>(Object.AllComponents<Rigidbody2D>()))
            {
                if (r.bodyType == RigidbodyType2D.Static || !r.gameObject.activeInHierarchy) continue;
                if (Dyn(r)) r.velocity += (gravity * r.gravityScale + r.force / Math.Max(r.mass, 1e-4f)) * dt;
                r.force = Vector2.zero;
                Vector2 d = r.velocity * dt;
                if (d != Vector2.zero) { r.transform.position += (Vector3)d; moved[r] = d; }
            }
            var cs = new List<BoxCollider2D>(); var rbs = new List<Rigidbody2D>(); var now = new List<Box>(); var swept = new List<Box>();
            foreach (BoxCollider2D c in Object.AllComponents<BoxCollider2D>())
            {
                if (!Live(c)) continue;
                Rigidbody2D r = c.attachedRigidbody;
                c.Bounds(out Vector3 lo, out Vector3 hi);
                Box b = new Box(lo, hi);
                cs.Add(c); rbs.Add(r); now.Add(b); swept.Add(r != null && moved.TryGetValue(r, out Vector2 d) ? b.Union(b.Shift(-d)) : b);
            }
            var seen = new HashSet<long>(); var enter = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Collider2D a = cs[i], b = cs[j];
                    Rigidbody2D ra = rbs[i], rb = rbs[j];
                    bool trig = a.isTrigger || b.isTrigger, da = Dyn(ra), db = Dyn(rb);
                    bool ka = ra != null && ra.bodyType != RigidbodyType2D.Static, kb = rb != null && rb.bodyType != RigidbodyType2D.Static;
                    if (ra == rb || !(trig ? ka || kb : da || db) || (ignore[a.gameObject.layer] >> b.gameObject.layer & 1) != 0
                        || !swept[i].Touches(swept[j], 0.02f)) continue;
                    long key = Math.Min(a.id, b.id) << 32 | Math.Max(a.id, b.id);
                    seen.Add(key);
                    if (!contacts.Contains(key)) enter.Add((a, b, trig));
                    // Two overlapping dynamic bodies get their enter message but are never pushed
                    // apart, unlike Unity, which separates them.
                    if (trig || da == db) continue;
                    // Push the dynamic body out of the other box along the axis of least overlap.
                    int m = da ? i : j, s = da ? j : i;
                    Box p = now[m], q = now[s];
                    float ox = Math.Min(p.x1, q.x1) - Math.Max(p.x0, q.x0), oy = Math.Min(p.y1, q.y1) - Math.Max(p.y0, q.y0);
                    if (ox <= 0 || oy <= 0) continue;
                    Rigidbody2D body = rbs[m];
                    Vector2 v = body.velocity, push;
                    // Only the velocity component heading into the other box is zeroed, with no
                    // friction or bounce, so sliding speed is kept, unlike Unity, whose default 2D
                    // material has friction.
                    if (ox < oy) { float sg = p.x0 + p.x1 < q.x0 + q.x1 ? -1 : 1; push = new Vector2(sg * ox, 0); if (v.x * sg < 0) v.x = 0; }
                    else { float sg = p.y0 + p.y1 < q.y0 + q.y1 ? -1 : 1; push = new Vector2(0, sg * oy); if (v.y * sg < 0) v.y = 0; }
                    body.velocity = v;
                    body.transform.position += (Vector3)push;
                    for (int k = 0; k < cs.Count; k++)
                        if (rbs[k] == body) { now[k] = now[k].Shift(push); swept[k] = swept[k].Shift(push); }
                }
            contacts = seen;
            foreach (var (a, b, trig) in enter)
            {
                if (!Live(a) || !Live(b)) continue;
                Send(a, b, trig);
                Send(b, a, trig);
            }
        }

        /// <summary>
        /// Only OnTriggerEnter2D and OnCollisionEnter2D are ever sent, and unlike Unity no Stay or
        /// Exit messages follow.
        /// </summary>
        static void Send(Collider2D me, Collider2D other, bool trig)
        {
            Rigidbody2D r = me.attachedRigidbody;
            object arg = trig ? other : new Collision2D { collider = other, rigidbody = other.attachedRigidbody };
            string msg = trig ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            MonoBehaviour.SendUnityMessage(me.gameObject, msg, arg);
            if (r != null && r.gameObject != me.gameObject) MonoBehaviour.SendUnityMessage(r.gameObject, msg, arg);
        }
    }
}
