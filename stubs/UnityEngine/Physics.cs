// Stand-in for Unity's physics: colliders as world boxes and spheres, raycasts, plain rigidbody and wheel motion, contact messages (no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        [NonSerialized] int m_BoundsVersion = -1;
        [NonSerialized] Bounds m_Bounds;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; Runtime.s_Version++; } }

        /// <summary>The world box, kept until any transform moves.</summary>
        internal Bounds CachedBounds
        {
            get
            {
                if (m_BoundsVersion != Transform.s_PoseVersion) { m_Bounds = bounds; m_BoundsVersion = Transform.s_PoseVersion; }
                return m_Bounds;
            }
        }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>World axis-aligned box of the collider's local box.</summary>
        public virtual Bounds bounds { get { return Box(Vector3.zero, Vector3.one); } }

        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 h = Vector3.Scale(size * 0.5f, t.lossyScale);
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
            var extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(center), extents * 2f);
        }

        internal bool Usable { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy && !(this is WheelCollider); } }

        internal virtual bool Raycast(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            return Physics.RayBox(CachedBounds, o, d, out dist, out normal);
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; Transform.s_PoseVersion++; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; Transform.s_PoseVersion++; } }
        public override Bounds bounds { get { return Box(center, size); } }
    }

    /// <summary>A mesh collider stands as a box of the given size.</summary>
    public class MeshCollider : BoxCollider { }

    public class SphereCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; Transform.s_PoseVersion++; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; Transform.s_PoseVersion++; } }

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); } }

        internal override bool Raycast(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            dist = 0; normal = Vector3.zero;
            if (disc < 0) return false;
            dist = -b - Mathf.Sqrt(disc);
            if (dist < 0) return false;
            normal = (o + d * dist - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 m_Center;
        float m_Radius = 0.5f, m_Height = 2f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; Transform.s_PoseVersion++; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; Transform.s_PoseVersion++; } }
        public float height { get { return m_Height; } set { m_Height = value; Transform.s_PoseVersion++; } }
        public int direction { get; set; } = 1;

        /// <summary>
        /// Unity's capsule bounds fit the rounded shape; here the capsule stands as a box of that
        /// size, and rays and contacts use that box through the base Raycast, so a ray passing just
        /// beside a rounded end can hit here where Unity would miss.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                float h = Mathf.Max(height, radius * 2f);
                size = direction == 0 ? new Vector3(h, size.y, size.z) : direction == 2 ? new Vector3(size.x, size.y, h) : new Vector3(size.x, h, size.z);
                return Box(center, size);
            }
        }
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        /// <summary>
        /// A CharacterController added in Unity has its center at zero; this one starts lifted one
        /// unit.
        /// </summary>
        Vector3 m_Center = new Vector3(0, 1, 0);
        float m_Radius = 0.5f, m_Height = 2f;
        public Vector3 center { get { return m_Center; } set { m_Center = value; Transform.s_PoseVersion++; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; Transform.s_PoseVersion++; } }
        public float height { get { return m_Height; } set { m_Height = value; Transform.s_PoseVersion++; } }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public override Bounds bounds { get { return Box(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2)); } }

        /// <summary>Moves the transform; it comes to rest on the first solid collider below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // Unity sweeps the controller and slides it along walls, reporting Sides and Above
            // too; this Move adds the motion outright, passes through walls, and only ever reports
            // Below, taken from Settle.
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            isGrounded = Physics.Settle(transform, bounds, this, null, motion.y <= 0);
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class WheelCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; internal set; }
        public bool isGrounded { get; internal set; }

        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * radius * 2); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> s_Pairs = new HashSet<(Collider, Collider)>();

        #region Raycast
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, null, out _); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Cast(origin, direction, maxDistance, DefaultRaycastLayers, null, out _); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(origin, direction, maxDistance, layerMask, null, out _); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, null, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, maxDistance, DefaultRaycastLayers, null, out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, maxDistance, layerMask, null, out hitInfo); }

        /// <summary>
        /// Nearest hit; triggers, wheels, colliders holding the origin and layers outside the mask are skipped.
        /// </summary>
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Func<Collider, bool> skip, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                // Unity's queries hit triggers by default, unless queriesHitTriggers is turned
                // off; here triggers are always skipped.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || (skip != null && skip(c))) continue;
                // The containment test uses the world box, so a ray that starts in a corner of a
                // sphere's box, outside the sphere itself, misses that sphere here where Unity
                // would hit it.
                if (c.CachedBounds.Contains(origin)) continue;
                if (c.Raycast(origin, d, out float dist, out Vector3 normal) && dist <= best)
                {
                    best = dist;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + d * dist, normal = normal, distance = dist, collider = c };
                }
            }
            return found;
        }

        internal static bool RayBox(Bounds b, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0;
            Vector3 min = b.min, max = b.max;
            dist = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            dist = tmin;
            float sign = (axis == 0 ? d.x : axis == 1 ? d.y : d.z) > 0 ? -1f : 1f;
            normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            return true;
        }

        static List<Collider> s_Colliders = new List<Collider>();
        static int s_CollidersVersion = -1;

        /// <summary>The usable colliders, listed again only when objects or active states change.</summary>
        static List<Collider> Colliders()
        {
            if (s_CollidersVersion == Runtime.s_Version) return s_Colliders;
            var list = new List<Collider>();
            foreach (GameObject g in Runtime.s_Objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_Components)
                        if (c is Collider col && col.Usable) list.Add(col);
            s_Colliders = list;
            s_CollidersVersion = Runtime.s_Version;
            return list;
        }
        #endregion

        #region Simulation
        /// <summary>
        /// Brings a body down onto (or up out of) the first solid collider below it; true when it rests on one.
        /// </summary>
        internal static bool Settle(Transform t, Bounds b, Collider self, Rigidbody body, bool falling)
        {
            const float skin = 0.05f;
            Vector3 top = new Vector3(b.center.x, b.max.y - 0.01f, b.center.z);
            if (!Cast(top, Vector3.down, b.size.y + skin + 0.5f, DefaultRaycastLayers, c => c == self || (body && c.attachedRigidbody == body) || c is CharacterController && c != self, out RaycastHit hit))
                return false;
            float gap = b.min.y - hit.point.y;
            if (gap > skin) return false;
            if (gap < 0 || falling) t.position += new Vector3(0, -gap, 0);
            return true;
        }

        internal static void Simulate(float dt)
        {
            if (dt <= 0) return;
            foreach (Object o in Runtime.FindAll(typeof(Rigidbody)))
            {
                var rb = (Rigidbody)o;
                if (rb.isKinematic) continue;
                Drive(rb, dt);
                Transform t = rb.transform;
                Collider own = rb.GetComponent<Collider>();
                bool grounded = own && own.Usable && Settle(t, own.bounds, own, rb, false);
                Vector3 v = rb.velocity;
                if (rb.useGravity && !grounded) v += gravity * dt;
                if (grounded && v.y < 0) v.y = 0;
                rb.velocity = v;
                t.position += v * dt;
                Vector3 w = rb.angularVelocity;
                if (w.sqrMagnitude > 0) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
                if (rb.useGravity && rb.velocity.y <= 0 && own && own.Usable && Settle(t, own.bounds, own, rb, true))
                    rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
            }
            Contacts();
        }

        /// <summary>
        /// Wheel colliders under a body: motor torque pushes it along its forward, brake torque slows
        /// it, the steer angle turns it, and each wheel's rpm follows the body's speed.
        /// </summary>
        static void Drive(Rigidbody rb, float dt)
        {
            // Unity's WheelCollider runs a suspension and tire-friction model; here the torques
            // act straight on forward speed, the wheels never hold the body up, and isGrounded is
            // only a ray result.
            WheelCollider[] wheels = rb.GetComponentsInChildren<WheelCollider>();
            if (wheels.Length == 0) return;
            Transform t = rb.transform;
            float speed = Vector3.Dot(rb.velocity, t.forward), motor = 0, brake = 0, steer = 0;
            int steering = 0;
            foreach (WheelCollider w in wheels)
            {
                if (!w.enabled) continue;
                motor += w.motorTorque / Mathf.Max(w.radius, 0.1f);
                brake += w.brakeTorque / Mathf.Max(w.radius, 0.1f);
                if (w.steerAngle != 0) { steer += w.steerAngle; steering++; }
                w.isGrounded = Raycast(w.transform.position, -w.transform.up, w.radius + w.suspensionDistance);
            }
            speed += motor / rb.mass * dt;
            speed = Mathf.MoveTowards(speed, 0, brake / rb.mass * dt);
            if (steering > 0)
                t.rotation = Quaternion.AngleAxis(speed * Mathf.Tan(steer / steering * Mathf.Deg2Rad) / 2.5f * dt * Mathf.Rad2Deg, Vector3.up) * t.rotation;
            rb.velocity = t.forward * speed + new Vector3(0, rb.velocity.y, 0);
            foreach (WheelCollider w in wheels) w.rpm = speed / (2 * Mathf.PI * Mathf.Max(w.radius, 0.1f)) * 60f;
        }

        static object Body(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb) return rb;
            // A controller counts as a body, so its solid contacts give OnCollision messages here,
            // where Unity sends OnControllerColliderHit during Move instead.
            return c is CharacterController ? c : null;
        }

        /// <summary>
        /// Overlapping pairs where one side has a body: triggers get OnTrigger*, solid pairs OnCollision*,
        /// sent to every script of both objects and of each side's body object.
        /// </summary>
        static void Contacts()
        {
            List<Collider> cols = Colliders();
            var bounds = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++) bounds[i] = cols[i].CachedBounds;
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                object bi = Body(cols[i]);
                for (int j = i + 1; j < cols.Count; j++)
                {
                    object bj = Body(cols[j]);
                    // Kinematic bodies count as bodies too, so two kinematic bodies touching get
                    // OnCollision messages here, which Unity does not send.
                    if (bi == null && bj == null || bi != null && bi == bj) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    now.Add((cols[i], cols[j]));
                }
            }
            foreach (var pair in now)
                Send(pair.Item1, pair.Item2, s_Pairs.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in s_Pairs)
                if (!now.Contains(pair) && pair.Item1.Usable && pair.Item2.Usable) Send(pair.Item1, pair.Item2, "Exit");
            s_Pairs.Clear();
            s_Pairs.UnionWith(now);
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (!a.Usable || !b.Usable) return;
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger, phase);
            if (a.Usable && b.Usable) Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = other;
            if (!trigger)
            {
                Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
                Bounds a = self.bounds, b = other.bounds;
                // Unity reports contact points on the touching surfaces; here the single contact
                // is the midpoint of the two box centers, with a normal pointing from the other
                // center toward this one.
                Vector3 point = (a.center + b.center) * 0.5f;
                arg = new Collision
                {
                    collider = other,
                    rigidbody = theirs,
                    relativeVelocity = (theirs ? theirs.velocity : Vector3.zero) - (mine ? mine.velocity : Vector3.zero),
                    contacts = new[] { new ContactPoint { point = point, normal = (a.center - b.center).normalized } },
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && Runtime.Has(mb, message)) Runtime.Call(mb, message, arg);
        }

        internal static void Reset() { s_Pairs.Clear(); s_CollidersVersion = -1; }
        #endregion
    }
}
