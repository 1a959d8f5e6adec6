// Stand-in for Unity's physics: queries test rays, spheres and boxes against collider bounds, bodies integrate forces and are pushed out of solids, overlaps send trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange,
        Acceleration
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
        ContinuousSpeculative
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; }

        public Transform transform => collider != null ? collider.transform : null;

        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector3 point { get; }

        public Vector3 normal { get; }
    }

    public class Collision
    {
        internal Collision(Collider other, ContactPoint contact)
        {
            collider = other;
            contacts = new[] { contact };
        }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public ContactPoint[] contacts { get; }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal)
        {
            this.controller = controller;
            this.collider = collider;
            this.point = point;
            this.normal = normal;
        }

        public CharacterController controller { get; }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public Vector3 point { get; }

        public Vector3 normal { get; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider()
        {
            Physics.Hook();
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world axis-aligned box around the collider's local shape.
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalShape();
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Quaternion rotation = t.rotation;
                Vector3 e = local.extents;
                Vector3 extents = Physics.Abs(rotation * new Vector3(e.x * scale.x, 0f, 0f))
                    + Physics.Abs(rotation * new Vector3(0f, e.y * scale.y, 0f))
                    + Physics.Abs(rotation * new Vector3(0f, 0f, e.z * scale.z));
                return new Bounds(t.TransformPoint(local.center), extents * 2f);
            }
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        internal virtual Bounds LocalShape()
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }

        internal bool IsLive => !destroyed && enabled && gameObject.IsAlive && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalShape()
        {
            return new Bounds(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalShape()
        {
            return new Bounds(center, Vector3.one * (radius * 2f));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Bounds LocalShape()
        {
            return Physics.Capsule(center, radius, height);
        }
    }

    // There are no meshes or heightmaps: the host sets the local box these stand for (a unit box by default).
    public class MeshCollider : Collider
    {
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Bounds LocalShape()
        {
            return localBounds;
        }
    }

    public class TerrainCollider : Collider
    {
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Bounds LocalShape()
        {
            return localBounds;
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public bool isGrounded { get; private set; }

        public Vector3 velocity { get; private set; }

        internal override Bounds LocalShape()
        {
            return Physics.Capsule(center, radius, height);
        }

        // First lifts the controller out of any solid its feet are sunk in (whose top is not above its centre); then moves axis
        // by axis (up/down first), stopping at the face of any solid collider in the way; a blocked downward move grounds
        // the controller. Other colliders it already overlaps do not block.
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            Bounds box = bounds;
            Vector3 moved = Vector3.zero;
            List<Collider> solids = Physics.Live(~0, QueryTriggerInteraction.Ignore)
                .Where(c => !c.transform.IsChildOf(transform) && !(c is CharacterController) && !Physics.Ignored(this, c)).ToList();
            foreach (Collider solid in solids)
            {
                Bounds other = solid.bounds;
                if (other.max.y <= box.center.y && other.max.y > box.min.y + 1e-4f && Physics.OverlapsBeside(box, other, 1))
                {
                    Vector3 lift = Vector3.up * (other.max.y - box.min.y);
                    moved += lift;
                    box.center += lift;
                }
            }
            List<(Collider, Vector3)> hits = new List<(Collider, Vector3)>();
            isGrounded = false;
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float step = Physics.Axis(motion, axis);
                if (step == 0f)
                {
                    continue;
                }
                Collider blocker = null;
                foreach (Collider solid in solids)
                {
                    Bounds other = solid.bounds;
                    if (!Physics.OverlapsBeside(box, other, axis))
                    {
                        continue;
                    }
                    float gap = step > 0f ? Physics.Axis(other.min, axis) - Physics.Axis(box.max, axis) : Physics.Axis(other.max, axis) - Physics.Axis(box.min, axis);
                    if (step > 0f ? gap >= -1e-4f && gap < step : gap <= 1e-4f && gap > step)
                    {
                        step = step > 0f ? Math.Max(gap, 0f) : Math.Min(gap, 0f);
                        blocker = solid;
                    }
                }
                Vector3 delta = Physics.OnAxis(axis, step);
                moved += delta;
                box.center += delta;
                if (blocker != null)
                {
                    Vector3 normal = Physics.OnAxis(axis, Physics.Axis(motion, axis) > 0f ? -1f : 1f);
                    isGrounded |= axis == 1 && normal.y > 0f;
                    hits.Add((blocker, normal));
                }
            }
            transform.position += moved;
            velocity = Time.deltaTime > 0f ? moved / Time.deltaTime : Vector3.zero;
            foreach ((Collider blocker, Vector3 normal) in hits)
            {
                Vector3 side = box.center - Vector3.Scale(normal, box.extents);
                Physics.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit(this, blocker, blocker.bounds.ClosestPoint(side), normal));
            }
        }
    }

    public class Rigidbody : Component
    {
        private Vector3 linearVelocity;
        private Vector3 spin;
        internal Vector3 acceleration;
        internal Vector3 angularAcceleration;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        public Rigidbody()
        {
            Physics.Hook();
        }

        public Vector3 velocity { get => linearVelocity; set => linearVelocity = Freeze(value, RigidbodyConstraints.FreezePositionX); }

        public Vector3 angularVelocity { get => spin; set => spin = Freeze(value, RigidbodyConstraints.FreezeRotationX); }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                force /= Math.Max(mass, 1e-6f);
            }
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
            else
            {
                acceleration += force;
            }
        }

        // No inertia tensor: torque over mass is the angular acceleration.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse)
            {
                torque /= Math.Max(mass, 1e-6f);
            }
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
            {
                angularVelocity += torque;
            }
            else
            {
                angularAcceleration += torque;
            }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity = (velocity + ((useGravity ? Physics.gravity : Vector3.zero) + acceleration) * dt) * Mathf.Clamp01(1f - drag * dt);
                angularVelocity = (angularVelocity + angularAcceleration * dt) * Mathf.Clamp01(1f - angularDrag * dt);
                transform.position += velocity * dt;
                if (spin.sqrMagnitude > 1e-12f)
                {
                    transform.rotation = Quaternion.AngleAxis(spin.magnitude * dt * Mathf.Rad2Deg, spin.normalized) * transform.rotation;
                }
            }
            acceleration = Vector3.zero;
            angularAcceleration = Vector3.zero;
        }

        // firstAxis is the X flag of the position or rotation group; Y and Z are the next two bits.
        private Vector3 Freeze(Vector3 v, RigidbodyConstraints firstAxis)
        {
            int x = (int)firstAxis;
            return new Vector3(((int)constraints & x) != 0 ? 0f : v.x, ((int)constraints & x << 1) != 0 ? 0f : v.y, ((int)constraints & x << 2) != 0 ? 0f : v.z);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class CharacterJoint : Joint
    {
    }

    public class SpringJoint : Joint
    {
        public float minDistance;
        public float maxDistance;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        public bool usedByComposite;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    // The outline is one rectangle per box that is used by the composite (boxes are not merged).
    public class CompositeCollider2D : Collider2D
    {
        private Vector2[][] paths = new Vector2[0][];

        public int pathCount => paths.Length;

        public void GenerateGeometry()
        {
            List<Vector2[]> found = new List<Vector2[]>();
            foreach (BoxCollider2D box in GetComponentsInChildren<BoxCollider2D>())
            {
                if (box.usedByComposite && box.enabled)
                {
                    Vector2 h = box.size * 0.5f;
                    found.Add(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                        .Select(c => (Vector2)transform.InverseTransformPoint(box.transform.TransformPoint(box.offset + c))).ToArray());
                }
            }
            paths = found.ToArray();
        }

        public int GetPath(int index, Vector2[] points)
        {
            if (index < 0 || index >= paths.Length || points == null)
            {
                return 0;
            }
            int count = Math.Min(points.Length, paths[index].Length);
            Array.Copy(paths[index], points, count);
            return count;
        }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        private static bool hooked;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        #region Queries
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, Vector3.zero, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out RaycastHit _, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, Vector3.one * radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, radius, ray.direction, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, Vector3.one * radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(center, direction, Rotated(halfExtents, orientation), maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Live(layerMask, queryTriggerInteraction).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Bounds box = new Bounds(center, Rotated(halfExtents, orientation) * 2f);
            return Live(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add(Pair(collider1, collider2));
            }
            else
            {
                ignoredPairs.Remove(Pair(collider1, collider2));
            }
        }

        // The layer collision matrix of the project's settings: colliders of the two layers neither touch nor trigger.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add(LayerPair(layer1, layer2));
            }
            else
            {
                ignoredLayers.Remove(LayerPair(layer1, layer2));
            }
        }

        // Sweeps the box of the given half-size along the ray: every collider whose bounds, grown by that size,
        // the ray enters within maxDistance; nearest first. A cast starting inside a collider hits it at distance 0;
        // a ray (no size) passes out of a collider it starts inside.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, Vector3 grow, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits;
            }
            Ray ray = new Ray(origin, direction);
            foreach (Collider collider in Live(layerMask, query))
            {
                Bounds shape = collider.bounds;
                Bounds swept = new Bounds(shape.center, shape.size + grow * 2f);
                if (grow == Vector3.zero && StrictlyInside(shape, origin))
                {
                    continue;
                }
                if (swept.IntersectRay(ray, out float distance) && distance <= maxDistance)
                {
                    Vector3 center = ray.GetPoint(distance);
                    Vector3 normal = distance > 0f ? FaceNormal(swept, center) : -ray.direction;
                    hits.Add(new RaycastHit(collider, shape.ClosestPoint(center), normal, distance));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool StrictlyInside(Bounds box, Vector3 point)
        {
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            return point.x > lo.x && point.x < hi.x && point.y > lo.y && point.y < hi.y && point.z > lo.z && point.z < hi.z;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        private static Vector3 FaceNormal(Bounds box, Vector3 point)
        {
            Vector3 local = point - box.center;
            Vector3 e = box.extents;
            float x = Math.Abs(local.x) / Math.Max(e.x, 1e-6f);
            float y = Math.Abs(local.y) / Math.Max(e.y, 1e-6f);
            float z = Math.Abs(local.z) / Math.Max(e.z, 1e-6f);
            return x >= y && x >= z ? new Vector3(Math.Sign(local.x), 0f, 0f) : y >= z ? new Vector3(0f, Math.Sign(local.y), 0f) : new Vector3(0f, 0f, Math.Sign(local.z));
        }

        private static Vector3 Rotated(Vector3 halfExtents, Quaternion orientation)
        {
            return Abs(orientation * new Vector3(halfExtents.x, 0f, 0f)) + Abs(orientation * new Vector3(0f, halfExtents.y, 0f)) + Abs(orientation * new Vector3(0f, 0f, halfExtents.z));
        }
        #endregion

        #region Helpers
        internal static void Hook()
        {
            if (!hooked)
            {
                hooked = true;
                Engine.FixedStepDone += Step;
            }
        }

        // Enabled colliders on active scene objects whose layer is in the mask; triggers unless the query ignores them.
        internal static IEnumerable<Collider> Live(int layerMask, QueryTriggerInteraction query)
        {
            List<GameObject> objects = Engine.SceneObjects;
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if ((layerMask & (1 << go.layer)) == 0 || !go.IsAlive || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (component is Collider collider && collider.enabled && !collider.destroyed && !(collider.isTrigger && query == QueryTriggerInteraction.Ignore))
                    {
                        yield return collider;
                    }
                }
            }
        }

        internal static bool Ignored(Collider a, Collider b)
        {
            return ignoredPairs.Contains(Pair(a, b)) || ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
        }

        private static (int, int) LayerPair(int a, int b)
        {
            return (Math.Min(a, b), Math.Max(a, b));
        }

        private static (Collider, Collider) Pair(Collider a, Collider b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        internal static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        internal static Vector3 OnAxis(int axis, float value)
        {
            return new Vector3(axis == 0 ? value : 0f, axis == 1 ? value : 0f, axis == 2 ? value : 0f);
        }

        // True when the boxes overlap (not just touch) on both axes other than the given one.
        internal static bool OverlapsBeside(Bounds a, Bounds b, int axis)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i != axis && (Axis(a.min, i) >= Axis(b.max, i) - 1e-4f || Axis(a.max, i) <= Axis(b.min, i) + 1e-4f))
                {
                    return false;
                }
            }
            return true;
        }

        internal static Bounds Capsule(Vector3 center, float radius, float height)
        {
            return new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            if (!target.IsAlive || !target.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = Engine.FindMethod(behaviour.GetType(), message, argument);
                if (method != null && !behaviour.destroyed && method.GetParameters()[0].ParameterType.IsInstanceOfType(argument))
                {
                    Engine.Call(behaviour, method, new[] { argument });
                }
            }
        }
        #endregion

        #region Simulation
        // After each fixed step: move the bodies, push them out of solids, then report overlaps that began, go on or ended.
        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            ignoredPairs.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            List<Collider> colliders = Live(~0, QueryTriggerInteraction.Collide).ToList();
            Dictionary<Collider, Rigidbody> bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (Rigidbody body in Engine.SceneObjects.ToArray().Where(go => go.IsAlive && go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()))
            {
                body.Integrate(dt);
                if (!body.isKinematic)
                {
                    Separate(body, colliders, bodies);
                }
            }

            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            Dictionary<Collider, Bounds> boxes = colliders.ToDictionary(c => c, c => c.bounds);
            foreach (Collider mover in colliders.Where(c => bodies[c] != null || c is CharacterController))
            {
                foreach (Collider other in colliders)
                {
                    if (other == mover || bodies[other] != null && bodies[other] == bodies[mover] || !boxes[mover].Intersects(boxes[other]) || Ignored(mover, other))
                    {
                        continue;
                    }
                    bool trigger = mover.isTrigger || other.isTrigger;
                    bool dynamic = bodies[mover] != null && !bodies[mover].isKinematic || bodies[other] != null && !bodies[other].isKinematic;
                    if (trigger || dynamic)
                    {
                        now[Pair(mover, other)] = trigger;
                    }
                }
            }
            Dictionary<(Collider, Collider), bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
            {
                Report(pair.Key.Item1, pair.Key.Item2, pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
            {
                if (!now.ContainsKey(pair.Key) && !pair.Key.Item1.destroyed && !pair.Key.Item2.destroyed)
                {
                    Report(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
                }
            }
        }

        private static void Separate(Rigidbody body, List<Collider> colliders, Dictionary<Collider, Rigidbody> bodies)
        {
            foreach (Collider own in colliders.Where(c => bodies[c] == body && !c.isTrigger && !(c is CharacterController)))
            {
                foreach (Collider other in colliders)
                {
                    if (other.isTrigger || bodies[other] == body || other is CharacterController || Ignored(own, other))
                    {
                        continue;
                    }
                    Bounds a = own.bounds;
                    Bounds b = other.bounds;
                    int axis = -1;
                    float depth = float.MaxValue;
                    for (int i = 0; i < 3; i++)
                    {
                        float overlap = Math.Min(Axis(a.max, i), Axis(b.max, i)) - Math.Max(Axis(a.min, i), Axis(b.min, i));
                        if (overlap < depth)
                        {
                            depth = overlap;
                            axis = i;
                        }
                    }
                    if (depth <= 1e-4f)
                    {
                        continue;
                    }
                    Vector3 normal = OnAxis(axis, Axis(a.center, axis) < Axis(b.center, axis) ? -1f : 1f);
                    body.transform.position += normal * depth;
                    float into = Vector3.Dot(body.velocity, normal);
                    if (into < 0f)
                    {
                        body.velocity -= normal * into;
                    }
                }
            }
        }

        private static void Report(Collider a, Collider b, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(a, b, trigger, message);
            Deliver(b, a, trigger, message);
        }

        private static void Deliver(Collider self, Collider other, bool trigger, string message)
        {
            object argument = other;
            if (!trigger)
            {
                Bounds a = self.bounds;
                Bounds b = other.bounds;
                Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
                Vector3 normal = FaceNormal(b, b.ClosestPoint(a.center));
                argument = new Collision(other, new ContactPoint(point, normal));
            }
            Send(self.gameObject, message, argument);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                Send(body.gameObject, message, argument);
            }
        }
        #endregion
    }
}
