// Stands in for the Unity engine's physics, with axis-aligned boxes kept in a grid of unit cells.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    /// <summary>A box centred on its transform; scale stays out of it.</summary>
    public class Collider : Component
    {
        Vector3 boxSize = Vector3.one;
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;

        internal int id, stamp;
        internal bool indexed;
        internal int x0, y0, z0, x1, y1, z1;

        /// <summary>
        /// Unity puts size on BoxCollider only; here every collider, the CharacterController too,
        /// is a box of this size.
        /// </summary>
        public Vector3 size
        {
            get => boxSize;
            set { boxSize = value; Physics.Moved(this); }
        }

        internal Vector3 Min(Vector3 at) => at - boxSize / 2;
        internal Vector3 Max(Vector3 at) => at + boxSize / 2;
        internal bool Active => enabled && !destroyed && gameObject.inScene && gameObject.activeInHierarchy;

        internal override void OnCopied()
        {
            indexed = false;
            stamp = 0;
        }
    }

    /// <summary>
    /// Moves axis by axis, stopping at solid colliders of other objects. Grounded when a downward
    /// move was stopped, or, as Unity's step-down pass finds, when a move with no upward part ends
    /// on solid ground.
    /// </summary>
    public class CharacterController : Collider
    {
        const float StepDown = 0.05f;

        public bool isGrounded { get; private set; }

        /// <summary>
        /// Unity's Move returns CollisionFlags and moves a capsule that climbs by stepOffset and
        /// respects slopeLimit; this one returns nothing and moves a box that climbs no ledge at
        /// all.
        /// </summary>
        public void Move(Vector3 motion)
        {
            bool grounded = false;
            Vector3 at = transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0) continue;
                float allowed = Physics.Sweep(this, at, axis, d, out _);
                if (axis == 1 && d < 0 && allowed != d) grounded = true;
                at[axis] += allowed;
            }
            if (!grounded && motion.y <= 0) grounded = Physics.Sweep(this, at, 1, -StepDown, out _) != -StepDown;
            isGrounded = grounded;
            transform.position = at;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;

        /// <summary>
        /// The force times Time.deltaTime goes straight into velocity with no mass; Unity's
        /// AddForce divides by the body's mass and applies the change in its next physics step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contact points and relative
    /// velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// Only these three names are known here; Unity looks names up in the project's layer
        /// settings, so any name defined there resolves, and an undefined one gives -1 in both.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Ignore Raycast": return 2;
                case "Hand": return 6;
                default: return -1;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>
        /// Fixed here; Unity exposes gravity as the settable Physics.gravity vector.
        /// </summary>
        const float Gravity = -9.81f;
        const float Skin = 1e-4f;

        static readonly Dictionary<long, List<Collider>> cells = new Dictionary<long, List<Collider>>();
        static readonly HashSet<Collider> dirty = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
        static int nextId = 1, stamp;
        static int gx0 = int.MaxValue, gy0 = int.MaxValue, gz0 = int.MaxValue;
        static int gx1 = int.MinValue, gy1 = int.MinValue, gz1 = int.MinValue;
        static Dictionary<long, (Collider, Collider)> triggers = new Dictionary<long, (Collider, Collider)>();
        static HashSet<long> contacts = new HashSet<long>();

        internal static void Add(Collider c)
        {
            c.id = nextId++;
            dirty.Add(c);
        }

        internal static void Remove(Collider c)
        {
            Unindex(c);
            dirty.Remove(c);
        }

        internal static void Moved(Collider c)
        {
            if (c.id != 0 && c.gameObject != null && c.gameObject.inScene && !c.destroyed) dirty.Add(c);
        }

        internal static void Clear()
        {
            cells.Clear();
            dirty.Clear();
            triggers = new Dictionary<long, (Collider, Collider)>();
            contacts = new HashSet<long>();
            gx0 = gy0 = gz0 = int.MaxValue;
            gx1 = gy1 = gz1 = int.MinValue;
        }

        static long Key(int x, int y, int z) => ((long)(x + (1 << 20)) << 42) | ((long)(y + (1 << 20)) << 21) | (long)(z + (1 << 20));

        // Cell k holds [k - 0.5, k + 0.5), so a block at a whole position fills exactly one cell.
        static int Low(float v) => (int)Math.Floor(v + 0.5f);
        static int High(float v) => (int)Math.Ceiling(v + 0.5f) - 1;

        static void Unindex(Collider c)
        {
            if (!c.indexed) return;
            for (int x = c.x0; x <= c.x1; x++)
                for (int y = c.y0; y <= c.y1; y++)
                    for (int z = c.z0; z <= c.z1; z++)
                        cells[Key(x, y, z)].Remove(c);
            c.indexed = false;
        }

        static void Flush()
        {
            if (dirty.Count == 0) return;
            foreach (Collider c in dirty)
            {
                Unindex(c);
                if (c.destroyed) continue;
                Vector3 min = c.Min(c.transform.position), max = c.Max(c.transform.position);
                c.x0 = Low(min.x); c.y0 = Low(min.y); c.z0 = Low(min.z);
                c.x1 = Math.Max(c.x0, High(max.x)); c.y1 = Math.Max(c.y0, High(max.y)); c.z1 = Math.Max(c.z0, High(max.z));
                for (int x = c.x0; x <= c.x1; x++)
                    for (int y = c.y0; y <= c.y1; y++)
                        for (int z = c.z0; z <= c.z1; z++)
                        {
                            long key = Key(x, y, z);
                            if (!cells.TryGetValue(key, out List<Collider> list)) cells[key] = list = new List<Collider>();
                            list.Add(c);
                        }
                c.indexed = true;
                gx0 = Math.Min(gx0, c.x0); gy0 = Math.Min(gy0, c.y0); gz0 = Math.Min(gz0, c.z0);
                gx1 = Math.Max(gx1, c.x1); gy1 = Math.Max(gy1, c.y1); gz1 = Math.Max(gz1, c.z1);
            }
            dirty.Clear();
        }

        /// <summary>Active colliders whose boxes overlap [min, max] by more than a hair.</summary>
        static List<Collider> Overlapping(Vector3 min, Vector3 max)
        {
            Flush();
            var found = new List<Collider>();
            stamp++;
            for (int x = Low(min.x); x <= Math.Max(Low(min.x), High(max.x)); x++)
                for (int y = Low(min.y); y <= Math.Max(Low(min.y), High(max.y)); y++)
                    for (int z = Low(min.z); z <= Math.Max(Low(min.z), High(max.z)); z++)
                    {
                        if (!cells.TryGetValue(Key(x, y, z), out List<Collider> list)) continue;
                        foreach (Collider c in list)
                        {
                            if (c.stamp == stamp) continue;
                            c.stamp = stamp;
                            if (c.Active && Overlap(min, max, c.Min(c.transform.position), c.Max(c.transform.position)))
                                found.Add(c);
                        }
                    }
            return found;
        }

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax) =>
            aMin.x < bMax.x - Skin && aMax.x > bMin.x + Skin &&
            aMin.y < bMax.y - Skin && aMax.y > bMin.y + Skin &&
            aMin.z < bMax.z - Skin && aMax.z > bMin.z + Skin;

        /// <summary>
        /// How far a box may move along one axis before it meets a solid collider of another
        /// object; colliders it already overlaps do not hold it.
        /// </summary>
        internal static float Sweep(Collider self, Vector3 at, int axis, float d, out Collider blocker)
        {
            blocker = null;
            Vector3 min = self.Min(at), max = self.Max(at);
            Vector3 sweptMin = min, sweptMax = max;
            if (d > 0) sweptMax[axis] += d; else sweptMin[axis] += d;
            float allowed = d;
            foreach (Collider c in Overlapping(sweptMin, sweptMax))
            {
                if (c.isTrigger || c.gameObject == self.gameObject) continue;
                Vector3 cMin = c.Min(c.transform.position), cMax = c.Max(c.transform.position);
                if (Overlap(min, max, cMin, cMax)) continue;
                float limit = d > 0 ? Math.Max(0, cMin[axis] - max[axis]) : Math.Min(0, cMax[axis] - min[axis]);
                if (d > 0 ? limit < allowed : limit > allowed)
                {
                    allowed = limit;
                    blocker = c;
                }
            }
            return allowed;
        }

        /// <summary>
        /// No layer mask is applied, so colliders on the Ignore Raycast layer count; Unity's
        /// CheckBox leaves that layer out by default.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents) =>
            Overlapping(center - halfExtents, center + halfExtents).Count > 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, Mathf.Infinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);

        /// <summary>
        /// The nearest active collider in the layer mask along the ray, leaving out any that holds the
        /// ray's start; triggers count unless told to be ignored.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
                                   int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Flush();
            float length = direction.magnitude;
            if (length == 0 || gx0 > gx1) return false;
            Vector3 d = direction / length;
            // Cell space: cell k spans [k, k + 1).
            Vector3 o = origin + new Vector3(0.5f, 0.5f, 0.5f);
            if (!Slab(o, d, new Vector3(gx0, gy0, gz0), new Vector3(gx1 + 1, gy1 + 1, gz1 + 1), out float tEnter, out float tExit, out _))
                return false;
            float t = Math.Max(0, tEnter), tEnd = Math.Min(maxDistance, tExit);
            if (t > tEnd) return false;

            Vector3 p = o + d * t;
            int[] cell = new int[3], step = new int[3];
            float[] tMax = new float[3], tDelta = new float[3];
            int[] lo = { gx0, gy0, gz0 }, hi = { gx1, gy1, gz1 };
            for (int a = 0; a < 3; a++)
            {
                cell[a] = Math.Clamp((int)Math.Floor(p[a]), lo[a], hi[a]);
                if (d[a] > 0) { step[a] = 1; tMax[a] = t + (cell[a] + 1 - p[a]) / d[a]; tDelta[a] = 1 / d[a]; }
                else if (d[a] < 0) { step[a] = -1; tMax[a] = t + (cell[a] - p[a]) / d[a]; tDelta[a] = -1 / d[a]; }
                else { step[a] = 0; tMax[a] = float.PositiveInfinity; tDelta[a] = float.PositiveInfinity; }
            }

            stamp++;
            float best = float.PositiveInfinity;
            while (true)
            {
                if (cells.TryGetValue(Key(cell[0], cell[1], cell[2]), out List<Collider> list))
                {
                    foreach (Collider c in list)
                    {
                        if (c.stamp == stamp) continue;
                        c.stamp = stamp;
                        if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                        if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                        Vector3 cMin = c.Min(c.transform.position), cMax = c.Max(c.transform.position);
                        if (!Slab(origin, d, cMin, cMax, out float near, out float far, out int axis)) continue;
                        if (near <= 0 || near > maxDistance || near >= best) continue;
                        best = near;
                        Vector3 normal = Vector3.zero;
                        normal[axis] = d[axis] > 0 ? -1 : 1;
                        hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near, normal = normal };
                    }
                }
                int next = tMax[0] < tMax[1] ? (tMax[0] < tMax[2] ? 0 : 2) : (tMax[1] < tMax[2] ? 1 : 2);
                if (best <= tMax[next] || tMax[next] > tEnd) break;
                cell[next] += step[next];
                if (cell[next] < lo[next] || cell[next] > hi[next]) break;
                tMax[next] += tDelta[next];
            }
            return hitInfo.collider != null;
        }

        /// <summary>Where a ray enters and leaves a box, and the axis of the face it enters by.</summary>
        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float near, out float far, out int axis)
        {
            near = float.NegativeInfinity;
            far = float.PositiveInfinity;
            axis = 0;
            for (int a = 0; a < 3; a++)
            {
                if (d[a] == 0)
                {
                    if (o[a] < min[a] || o[a] > max[a]) return false;
                    continue;
                }
                float t1 = (min[a] - o[a]) / d[a], t2 = (max[a] - o[a]) / d[a];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = a; }
                if (t2 < far) far = t2;
            }
            return near <= far && far >= 0;
        }

        /// <summary>
        /// Moves the rigidbodies, sends OnCollisionEnter for new contacts, then trigger messages for
        /// pairs of a trigger and any collider where one side moves by a Rigidbody or a
        /// CharacterController.
        /// </summary>
        internal static void Step(float dt)
        {
            var touching = new HashSet<long>();
            var newContacts = new List<(Collider, Collider)>();
            foreach (Rigidbody body in Host.bodies.ToArray())
            {
                if (!body || !body.gameObject.inScene || !body.gameObject.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += new Vector3(0, Gravity * dt, 0);
                Collider solid = null;
                if (body.gameObject.colliders != null)
                    foreach (Collider c in body.gameObject.colliders)
                        if (c.Active && !c.isTrigger) { solid = c; break; }
                Vector3 v = body.velocity, at = body.transform.position;
                for (int axis = 0; axis < 3; axis++)
                {
                    float d = v[axis] * dt;
                    if (d == 0) continue;
                    Collider blocker = null;
                    float allowed = solid == null ? d : Sweep(solid, at, axis, d, out blocker);
                    // A blocked axis simply loses its velocity, with none of the bounce or
                    // friction that Unity takes from physic materials.
                    if (allowed != d)
                    {
                        v[axis] = 0;
                        long key = PairKey(solid, blocker);
                        if (touching.Add(key) && !contacts.Contains(key)) newContacts.Add((solid, blocker));
                    }
                    at[axis] += allowed;
                }
                body.velocity = v;
                body.transform.position = at;
            }
            contacts = touching;
            foreach ((Collider a, Collider b) in newContacts)
            {
                // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and
                // OnCollisionExit, which never arrive here.
                Host.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                Host.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
            }

            var now = new Dictionary<long, (Collider, Collider)>();
            var moving = new List<GameObject>();
            foreach (Rigidbody body in Host.bodies) if (body) moving.Add(body.gameObject);
            foreach (Collider c in Host.movers) if (c) moving.Add(c.gameObject);
            foreach (GameObject g in moving)
            {
                if (!g.inScene || !g.activeInHierarchy || g.colliders == null) continue;
                foreach (Collider c in g.colliders)
                {
                    if (!c.Active) continue;
                    foreach (Collider other in Overlapping(c.Min(c.transform.position), c.Max(c.transform.position)))
                        if (other.gameObject != g && (c.isTrigger || other.isTrigger)) now[PairKey(c, other)] = (c, other);
                }
            }
            Dictionary<long, (Collider, Collider)> before = triggers;
            triggers = now;
            foreach (KeyValuePair<long, (Collider a, Collider b)> pair in now)
                Notify(pair.Value.a, pair.Value.b, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (KeyValuePair<long, (Collider a, Collider b)> pair in before)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Active && pair.Value.b.Active)
                    Notify(pair.Value.a, pair.Value.b, "OnTriggerExit");
        }

        static long PairKey(Collider a, Collider b) =>
            a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;

        static void Notify(Collider a, Collider b, string message)
        {
            if (!a.Active || !b.Active) return;
            Host.Send(a.gameObject, message, b);
            Host.Send(b.gameObject, message, a);
        }
    }
}
