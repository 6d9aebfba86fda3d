// Stand-in for the Unity engine's physics: colliders with world bounds (box, sphere, CharacterController),
// Rigidbody moved by its velocity, gravity and forces, layers that ignore each other, and once per fixed step
// the trigger and collision messages by Unity's rules; raycasts test the colliders' bounds. A body or a
// controller lands on a non-trigger collider tagged "Terrain" instead of falling through it; a controller is
// stopped by a static solid one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds b)
        {
            Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }

        // The distance along the ray to the box, or -1 when it misses or starts inside (as Unity's, a ray does
        // not hit a collider it starts in).
        internal float Cast(Vector3 o, Vector3 d)
        {
            Vector3 lo = min, hi = max;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < los[i] || os[i] > his[i]) return -1f; continue; }
                float t0 = (los[i] - os[i]) / ds[i], t1 = (his[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t0, t1));
                far = Math.Min(far, Math.Max(t0, t1));
            }
            return near > 0f && near <= far ? near : -1f;
        }
    }

    public struct LayerMask
    {
        public int value;

        // Unity's own layers, then the monsters' and MonsterPass, the layer a monster takes to walk through the
        // others.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Monster", "MonsterPass" };

        public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name); }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { var body = collider == null ? null : collider.attachedRigidbody; return body != null ? body.transform : collider?.transform; }
        }
    }

    // What OnCollisionEnter receives: the other collider, and its body's object when it has one.
    public class Collision
    {
        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }

        public Collision(Collider collider) { this.collider = collider; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.colliders.Add(this); }

        // The Rigidbody on this object or the nearest parent: its object receives this collider's messages too.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool active { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world box around the turned corners.
        public override Bounds bounds
        {
            get
            {
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                    hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    // An upright capsule that Move carries; it stands on "Terrain" as a body does.
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
        public bool detectCollisions = true;

        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), h = Math.Max(height * 0.5f, radius) * Math.Abs(s.y);
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * h, 2f * r));
            }
        }

        // A static solid collider (one with no body, other than the ground) stops it along x at its face.
        public CollisionFlags Move(Vector3 motion)
        {
            if (!active) return CollisionFlags.None;
            Bounds from = bounds;
            transform.position += motion;
            foreach (var c in Physics.colliders)
            {
                if (c == this || c.isTrigger || !c.active || c is CharacterController || c.attachedRigidbody != null || c.CompareTag("Terrain")) continue;
                Bounds b = bounds, cb = c.bounds;
                if (Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer) || !b.Intersects(cb)) continue;
                if (motion.x > 0f && from.max.x <= cb.min.x + 0.01f) transform.position += new Vector3(cb.min.x - b.max.x, 0f, 0f);
                else if (motion.x < 0f && from.min.x >= cb.max.x - 0.01f) transform.position += new Vector3(cb.max.x - b.min.x, 0f, 0f);
            }
            float lift = motion.y > 0f ? -1f : Physics.GroundLift(this, null);
            isGrounded = lift >= 0f;
            if (isGrounded) transform.position += new Vector3(0f, lift, 0f);
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Quaternion inertiaTensorRotation = Quaternion.identity;

        public Rigidbody() { Physics.bodies.Add(this); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        // The mass stands in for the inertia; the spin is capped at Unity's default 7 radians a second.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode);
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<int> ignored = new HashSet<int>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static Physics() { Reset(); }

        // The matrix starts with MonsterPass passing through the monsters and itself.
        internal static void Reset()
        {
            touching.Clear();
            ignored.Clear();
            int monster = LayerMask.NameToLayer("Monster"), pass = LayerMask.NameToLayer("MonsterPass");
            IgnoreLayerCollision(pass, monster);
            IgnoreLayerCollision(pass, pass);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach (var key in new[] { layer1 * 32 + layer2, layer2 * 32 + layer1 })
                if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(layer1 * 32 + layer2); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in colliders.ToArray())
            {
                if (!c.active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.bounds.Cast(origin, d);
                if (t >= 0f && t <= maxDistance) hits.Add(new RaycastHit { point = origin + d * t, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // One fixed step, after FixedUpdate: bodies move, then the touching pairs get their messages.
        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var body in bodies.ToArray())
                if (!body.isKinematic && body.gameObject.activeInHierarchy) Move(body, dt);

            var active = colliders.FindAll(c => c.active && (!(c is CharacterController cc) || cc.detectCollisions));
            var owner = active.ConvertAll(c => c.attachedRigidbody);
            var box = active.ConvertAll(c => c.bounds);
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < active.Count; i++)
                for (int j = i + 1; j < active.Count; j++)
                {
                    Collider a = active[i], b = active[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (Pairs(a, b, owner[i], owner[j], trigger) && Overlap(a, b, box[i], box[j])) now[(a, b)] = trigger;
                }
            var before = touching;
            touching = now;
            foreach (var pair in now)
                if (!before.ContainsKey(pair.Key)) Send(pair.Key, pair.Value ? "OnTriggerEnter" : "OnCollisionEnter", pair.Value);
                else if (pair.Value) Send(pair.Key, "OnTriggerStay", true);
            // As Unity's: a collider turned off or destroyed while touching leaves without a message.
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && pair.Key.Item1.active && pair.Key.Item2.active)
                    Send(pair.Key, pair.Value ? "OnTriggerExit" : "OnCollisionExit", pair.Value);
        }

        static void Move(Rigidbody body, float dt)
        {
            if (body.useGravity) body.velocity += gravity * dt;
            var t = body.transform;
            t.position += body.velocity * dt;
            if (body.angularVelocity != Vector3.zero) t.rotation = Quaternion.Euler(body.angularVelocity * (dt * Mathf.Rad2Deg)) * t.rotation;
            if (body.velocity.y > 0f) return;
            float lift = -1f;
            foreach (var c in colliders.ToArray())
                if (!c.isTrigger && c.active && c.attachedRigidbody == body) lift = Math.Max(lift, GroundLift(c, body));
            if (lift < 0f) return;
            // Landed: no fall, no bounce, and the ground's friction slows the slide and the spin.
            t.position += new Vector3(0f, lift, 0f);
            float keep = Math.Max(0f, 1f - 5f * dt);
            body.velocity = new Vector3(body.velocity.x * keep, 0f, body.velocity.z * keep);
            body.angularVelocity *= keep;
        }

        // How far up self must go to stand on a "Terrain" collider that it touches (within the contact offset)
        // from above; -1 if none.
        internal static float GroundLift(Collider self, Rigidbody body)
        {
            var b = self.bounds;
            float bottom = b.min.y, lift = -1f;
            b.extents += new Vector3(0f, 0.01f, 0f);
            foreach (var g in colliders.ToArray())
            {
                if (g == self || g.isTrigger || !g.active || !g.CompareTag("Terrain") || (body != null && g.attachedRigidbody == body)) continue;
                if (GetIgnoreLayerCollision(self.gameObject.layer, g.gameObject.layer)) continue;
                var gb = g.bounds;
                if (gb.Intersects(b) && b.center.y >= gb.max.y) lift = Math.Max(lift, Math.Max(0f, gb.max.y - bottom));
            }
            return lift;
        }

        // Unity's rules: not two colliders of one body, not layers that ignore each other; a trigger needs a
        // body (a kinematic one or a CharacterController counts) on one side, a collision two solid
        // colliders and a body that is not kinematic.
        static bool Pairs(Collider a, Collider b, Rigidbody ra, Rigidbody rb, bool trigger)
        {
            if (ra != null && ra == rb) return false;
            if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return false;
            if (trigger) return ra != null || rb != null || a is CharacterController || b is CharacterController;
            return (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
        }

        // Boxes and controllers by their bounds; a sphere's bounds hold its centre and radius. Colliders within
        // Unity's default contact offset (0.01) touch.
        static bool Overlap(Collider a, Collider b, Bounds ba, Bounds bb)
        {
            const float contact = 0.01f;
            bool sa = a is SphereCollider, sb = b is SphereCollider;
            if (sa && sb) return Vector3.Distance(ba.center, bb.center) <= ba.extents.x + bb.extents.x + contact;
            if (sb) { var t = ba; ba = bb; bb = t; }
            if (sa || sb) return Vector3.Distance(bb.ClosestPoint(ba.center), ba.center) <= ba.extents.x + contact;
            ba.extents += Vector3.one * contact;
            return ba.Intersects(bb);
        }

        // Each collider's own object hears of the other, and so does the object of its body when that is another.
        static void Send((Collider, Collider) pair, string message, bool trigger)
        {
            Send(pair.Item1, pair.Item2, message, trigger);
            Send(pair.Item2, pair.Item1, message, trigger);
        }

        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            object arg = trigger ? other : new Collision(other);
            var body = self.attachedRigidbody;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
