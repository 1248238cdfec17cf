// Stand-in for the Unity engine: plain 2D physics (gravity, velocity, axis-aligned boxes that stop
// dynamic bodies, triggers, queries, OnMouse* messages) and a 3D physics that finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public sealed class Rigidbody2D : Component
    {
        internal Vector2 m_Force;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        /// <summary>Applied over the next fixed step.</summary>
        public void AddForce(Vector2 force) => m_Force += force;
        internal bool Live => !m_Destroyed && simulated && gameObject.activeInHierarchy;
    }

    public abstract class Collider2D : Behaviour
    {
        float m_Bounciness;

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        /// <summary>The material's bounciness when it has one, else the value set here.</summary>
        public float bounciness { get => sharedMaterial != null ? sharedMaterial.bounciness : m_Bounciness; set => m_Bounciness = value; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal Vector2 Center => (Vector2)transform.position + Vector2Scale(offset, transform.lossyScale);
        static Vector2 Vector2Scale(Vector2 a, Vector3 s) => new Vector2(a.x * s.x, a.y * s.y);
        internal abstract Vector2 HalfSize { get; }
        internal (Vector2 center, Vector2 half) Box() => (Center, HalfSize);
        internal virtual float Radius => -1f;

        internal bool Live
        {
            get
            {
                if (m_Destroyed || !enabled || !gameObject.activeInHierarchy) return false;
                var rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        /// <summary>
        /// Computes the overlap from the current shapes, grown by 0.01, at the moment of the call,
        /// unlike Unity, which answers from the contacts found in the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D collider) => collider != null && Live && collider.Live && Physics2D.Overlap(this, collider, 0.01f);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// Only the scale is used, so the box stays axis-aligned whatever the rotation, unlike
        /// Unity, where a rotated transform rotates the box.
        /// </summary>
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        /// <summary>
        /// Radius stays -1 here, so every query and the step treat the capsule as a plain box of
        /// this size with no rounded ends, unlike Unity's capsule shape.
        /// </summary>
        internal override Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 HalfSize => new Vector2(Radius, Radius);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        static bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static GameObject hovered, pressed;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignore; ignored[layer2, layer1] = ignore; }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored[layer1, layer2];

        static IEnumerable<Collider2D> Query(int layerMask) =>
            Runtime.colliders.ToArray().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => Query(layerMask).Where(c => DistanceTo(c, point) <= radius).ToArray();

        /// <summary>The nearest collider along the ray (a collider holding the origin is hit at distance 0).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Query(layerMask))
            {
                if (RayHit(c, origin, dir, out float t, out Vector2 normal) && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, normal = normal, distance = t };
                }
            }
            return best;
        }

        static bool RayHit(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0;
            normal = -d;
            if (DistanceTo(c, o) <= 0f)
            {
                return true;
            }
            var (center, half) = c.Box();
            if (c.Radius >= 0)
            {
                Vector2 m = o - center;
                float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - c.Radius * c.Radius, disc = b * b - cc;
                if (disc < 0 || -b - (float)Math.Sqrt(disc) < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                normal = (o + d * t - center).normalized;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, lo = (axis == 0 ? center.x - half.x : center.y - half.y), hi = (axis == 0 ? center.x + half.x : center.y + half.y);
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = axis == 0 ? new Vector2(-Math.Sign(da), 0) : new Vector2(0, -Math.Sign(da));
                }
                tmax = Math.Min(tmax, t2);
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0;
        }

        /// <summary>Distance from point to the collider's shape (0 or less inside).</summary>
        internal static float DistanceTo(Collider2D c, Vector2 p)
        {
            var (center, half) = c.Box();
            if (c.Radius >= 0)
            {
                return (p - center).magnitude - c.Radius;
            }
            float dx = Math.Abs(p.x - center.x) - half.x, dy = Math.Abs(p.y - center.y) - half.y;
            return dx <= 0 && dy <= 0 ? Math.Max(dx, dy) : new Vector2(Math.Max(dx, 0), Math.Max(dy, 0)).magnitude;
        }

        /// <summary>Whether two shapes overlap, grown by margin (negative: they must overlap by more than -margin).</summary>
        internal static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            if (a.Radius >= 0)
            {
                return DistanceTo(b, a.Center) < a.Radius + margin;
            }
            if (b.Radius >= 0)
            {
                return DistanceTo(a, b.Center) < b.Radius + margin;
            }
            var (ca, ha) = a.Box();
            var (cb, hb) = b.Box();
            return BoxOverlap(ca, ha, cb, hb, margin);
        }

        static bool BoxOverlap(Vector2 ca, Vector2 ha, Vector2 cb, Vector2 hb, float margin) =>
            Math.Abs(ca.x - cb.x) < ha.x + hb.x + margin && Math.Abs(ca.y - cb.y) < ha.y + hb.y + margin;

        static bool Collides(GameObject a, GameObject b) => !ignored[a.layer & 31, b.layer & 31];

        /// <summary>One fixed step: gravity and forces, moves, stops against solid colliders, trigger messages.</summary>
        internal static void Step(float dt)
        {
            const float skin = 1e-4f;
            // Every solid collider, circles included, is resolved as its axis-aligned box, and
            // bounciness and friction are not applied. No OnCollision*2D messages are sent. Unity
            // resolves contacts against the real shapes, with restitution, and sends collision
            // callbacks.
            var solid = Runtime.colliders.Where(c => !c.isTrigger && c.Live).Select(c => (c, rb: c.attachedRigidbody)).ToList();
            foreach (Rigidbody2D rb in Runtime.bodies.ToArray())
            {
                if (!rb.Live || rb.bodyType == RigidbodyType2D.Static)
                {
                    continue;
                }
                Vector2 v = rb.velocity;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    v += (gravity * rb.gravityScale + rb.m_Force / rb.mass) * dt;
                }
                rb.m_Force = Vector2.zero;
                Vector2 d = v * dt;
                var own = solid.Where(p => p.rb == rb).Select(p => p.c).ToList();
                if (rb.bodyType == RigidbodyType2D.Kinematic || own.Count == 0)
                {
                    rb.velocity = v;
                    rb.position += d;
                    continue;
                }
                Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
                foreach (Collider2D c in own)
                {
                    var (cc, hh) = c.Box();
                    min = new Vector2(Math.Min(min.x, cc.x - hh.x), Math.Min(min.y, cc.y - hh.y));
                    max = new Vector2(Math.Max(max.x, cc.x + hh.x), Math.Max(max.y, cc.y + hh.y));
                }
                Vector2 half = (max - min) / 2, start = (max + min) / 2, box = start;
                var solids = solid.Where(p => p.rb != rb && Collides(rb.gameObject, p.c.gameObject)).Select(p => p.c.Box()).ToList();
                // A body already inside a solid is pushed out of it along the shallower axis first.
                foreach (var s in solids.Where(s => BoxOverlap(box, half, s.center, s.half, -skin)))
                {
                    float px = half.x + s.half.x - Math.Abs(box.x - s.center.x), py = half.y + s.half.y - Math.Abs(box.y - s.center.y);
                    if (px < py) box.x += box.x < s.center.x ? -px : px;
                    else box.y += box.y < s.center.y ? -py : py;
                }
                box.x += d.x;
                foreach (var s in solids)
                {
                    if (d.x != 0 && BoxOverlap(box, half, s.center, s.half, -skin))
                    {
                        box.x = d.x > 0 ? s.center.x - s.half.x - half.x : s.center.x + s.half.x + half.x;
                        v.x = 0;
                    }
                }
                box.y += d.y;
                foreach (var s in solids)
                {
                    if (d.y != 0 && BoxOverlap(box, half, s.center, s.half, -skin))
                    {
                        box.y = d.y < 0 ? s.center.y + s.half.y + half.y : s.center.y - s.half.y - half.y;
                        v.y = 0;
                    }
                }
                rb.velocity = v;
                rb.position += box - start;
            }
            Triggers();
        }

        /// <summary>
        /// Only OnTriggerEnter2D and OnTriggerExit2D are sent, from the change in overlapping pairs
        /// between steps, with no OnTriggerStay2D each step as Unity sends.
        /// </summary>
        static void Triggers()
        {
            var live = Runtime.colliders.Where(c => c.Live).Select(c => (c, rb: c.attachedRigidbody)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var (a, ra) in live.Where(p => p.c.isTrigger))
            {
                foreach (var (b, rb) in live)
                {
                    if (b == a || (b.isTrigger && b.GetInstanceID() < a.GetInstanceID()) || !Overlap(a, b, -1e-4f))
                    {
                        continue;
                    }
                    if ((ra != null || rb != null) && (ra == null || ra != rb) && Collides(a.gameObject, b.gameObject))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                SendPair("OnTriggerExit2D", a, b);
            }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                SendPair("OnTriggerEnter2D", a, b);
            }
            contacts = now;
        }

        static void SendPair(string message, Collider2D a, Collider2D b)
        {
            SendTo(a, message, b);
            SendTo(b, message, a);
        }

        /// <summary>Trigger messages go to the collider's object (and its body's, when elsewhere), disabled scripts included.</summary>
        static void SendTo(Collider2D c, string message, Collider2D other)
        {
            if (!c)
            {
                return;
            }
            SendToObject(c.gameObject, message, other);
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject)
            {
                SendToObject(rb.gameObject, message, other);
            }
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.m_Awoken && Runtime.FindMethod(mb.GetType(), message) != null)
                {
                    Runtime.Send(mb, message, arg);
                }
            }
        }

        /// <summary>OnMouseEnter/Over/Exit/Down/Up/UpAsButton to the object whose 2D collider is under the mouse.</summary>
        internal static void MouseEvents()
        {
            // No OnMouseDrag is sent while the button stays held, unlike Unity.
            GameObject hit = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
                hit = Query(DefaultRaycastLayers).LastOrDefault(c => DistanceTo(c, p) <= 0f)?.gameObject;
            }
            if (hovered != hit)
            {
                SendToObject(hovered, "OnMouseExit", null);
                hovered = hit;
                SendToObject(hit, "OnMouseEnter", null);
            }
            SendToObject(hit, "OnMouseOver", null);
            if (Input.GetMouseButtonDown(0) && hit != null)
            {
                pressed = hit;
                SendToObject(hit, "OnMouseDown", null);
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                SendToObject(pressed, "OnMouseUp", null);
                if (pressed == hit)
                {
                    SendToObject(hit, "OnMouseUpAsButton", null);
                }
                pressed = null;
            }
        }

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            ignored = new bool[32, 32];
            contacts = new HashSet<(Collider2D, Collider2D)>();
            hovered = pressed = null;
        }
    }

    /// <summary>3D colliders: only the parameter type of OnTriggerEnter/Exit; none exist here.</summary>
    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public struct RaycastHit
    {
        public Vector3 normal { get; set; }
    }

    /// <summary>3D physics: there are no 3D colliders, so rays find nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
    }
}
