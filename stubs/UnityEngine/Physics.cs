// Stand-in for the engine: colliders, rigidbodies, ray casts and the per-frame physics step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>Base of the box and sphere colliders.</summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The Rigidbody on this object or its nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal abstract Physics.Shape GetShape();
    }

    /// <summary>Oriented box: center and size in the object's local space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Physics.Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            var sh = new Physics.Shape { center = t.TransformPoint(center) };
            sh.axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            sh.half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            return sh;
        }
    }

    /// <summary>Sphere: center in local space, radius scaled by the largest absolute scale.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Physics.Shape GetShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Physics.Shape { center = t.TransformPoint(center), radius = Math.Abs(radius) * m, sphere = true };
        }
    }

    /// <summary>Moved by its velocity each physics step unless kinematic; gravity when useGravity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public float maxAngularVelocity = 7f;

        Vector3 force;
        Vector3 torque;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f / mass; break;
                case ForceMode.Acceleration: force += f; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                default: velocity += f; break;
            }
        }

        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // Torque is divided by mass in this stub, whereas Unity divides it by the body's
                // inertia tensor; the impulse case below differs from Unity in the same way.
                case ForceMode.Force: torque += t / mass; break;
                case ForceMode.Acceleration: torque += t; break;
                case ForceMode.Impulse: angularVelocity += t / mass; break;
                default: angularVelocity += t; break;
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }

        /// <summary>
        /// Only gravity and the added forces change the motion here. Unlike Unity, this stub
        /// applies no drag or angular drag and never pushes overlapping bodies apart, so colliding
        /// bodies pass through each other.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                force = torque = Vector3.zero;
                return;
            }
            velocity += force * dt;
            if (useGravity)
                velocity += Physics.gravity * dt;
            angularVelocity += torque * dt;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            force = torque = Vector3.zero;
            Transform t = transform;
            t.position = t.position + velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f)
                t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
        }
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;

        public Vector3 point { get { return m_Point; } }
        /// <summary>Points out of the other collider, towards this one.</summary>
        public Vector3 normal { get { return m_Normal; } }
    }

    /// <summary>What OnCollisionEnter receives: the other collider and the contact.</summary>
    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts;

        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
        /// <summary>The other Rigidbody's GameObject, else the other collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.gameObject : m_Collider.gameObject;
            }
        }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get { return m_Collider; } }
    }

    /// <summary>Ray casts and the physics step (moves rigidbodies, sends enter events of new overlaps).</summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>A collider in world space: an oriented box (axes, half) or a sphere (radius).</summary>
        internal struct Shape
        {
            public Vector3 center;
            public Vector3[] axes;
            public Vector3 half;
            public float radius;
            public bool sphere;

            public Vector3 ClosestPoint(Vector3 p)
            {
                if (sphere)
                {
                    Vector3 d = p - center;
                    return d.magnitude <= radius ? p : center + d.normalized * radius;
                }
                Vector3 rel = p - center, q = center;
                for (int i = 0; i < 3; i++)
                    q += axes[i] * Mathf.Clamp(Vector3.Dot(rel, axes[i]), -half[i], half[i]);
                return q;
            }
        }

        /// <summary>Nearest hit within maxDistance of an active, enabled collider whose layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction;
            if (d.sqrMagnitude == 0f)
                return false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Shape s = c.GetShape();
                float t;
                Vector3 n;
                if (!(s.sphere ? RaySphere(o, d, s, out t, out n) : RayBox(o, d, s, out t, out n)))
                    continue;
                if (t <= maxDistance && t < best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { m_Collider = c, point = o + d * t, normal = n };
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, DefaultRaycastLayers);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(new Ray(start, d), out hitInfo, d.magnitude, layerMask);
        }

        /// <summary>Entry of a ray into a sphere; a ray starting inside does not hit it.</summary>
        static bool RaySphere(Vector3 o, Vector3 d, Shape s, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            Vector3 m = o - s.center;
            float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.radius * s.radius;
            float disc = b * b - c;
            if (c <= 0f || b > 0f || disc < 0f)
                return false;
            t = -b - Mathf.Sqrt(disc);
            n = (o + d * t - s.center).normalized;
            return true;
        }

        /// <summary>Entry of a ray into an oriented box (slabs); a ray starting inside does not hit it.</summary>
        static bool RayBox(Vector3 o, Vector3 d, Shape s, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 1f;
            Vector3 rel = o - s.center;
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(rel, s.axes[i]), f = Vector3.Dot(d, s.axes[i]);
                if (Math.Abs(f) < 1e-9f)
                {
                    if (Math.Abs(e) > s.half[i])
                        return false;
                    continue;
                }
                float t1 = (-s.half[i] - e) / f, t2 = (s.half[i] - e) / f;
                float sg = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax)
                    return false;
            }
            if (axis < 0 || tmin < 0f)
                return false;
            t = tmin;
            n = s.axes[axis] * sign;
            return true;
        }

        /// <summary>Overlap test; on overlap gives a contact point and the normal pointing from b towards a.</summary>
        internal static bool Overlap(Shape a, Shape b, out Vector3 point, out Vector3 normal)
        {
            point = Vector3.zero;
            normal = Vector3.up;
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.center - b.center;
                float dist = d.magnitude;
                if (dist > a.radius + b.radius)
                    return false;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                point = b.center + normal * Math.Min(b.radius, dist);
                return true;
            }
            if (a.sphere || b.sphere)
            {
                Shape sp = a.sphere ? a : b, box = a.sphere ? b : a;
                Vector3 q = box.ClosestPoint(sp.center);
                Vector3 d = sp.center - q;
                if (d.magnitude > sp.radius)
                    return false;
                point = q;
                Vector3 n = d.magnitude > 1e-6f ? d.normalized : MinAxis(box, sp.center - box.center);
                normal = a.sphere ? n : -n;
                return true;
            }
            // Separating axis test of two oriented boxes: 3 + 3 face axes and 9 edge cross products.
            var tests = new List<Vector3>(15);
            tests.AddRange(a.axes);
            tests.AddRange(b.axes);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(a.axes[i], b.axes[j]);
                    if (c.sqrMagnitude > 1e-8f)
                        tests.Add(c.normalized);
                }
            Vector3 between = a.center - b.center;
            float least = float.PositiveInfinity;
            foreach (Vector3 ax in tests)
            {
                float dist = Math.Abs(Vector3.Dot(between, ax));
                float overlap = Extent(a, ax) + Extent(b, ax) - dist;
                if (overlap < 0f)
                    return false;
                if (overlap < least)
                {
                    least = overlap;
                    normal = Vector3.Dot(between, ax) >= 0f ? ax : -ax;
                }
            }
            point = b.ClosestPoint(a.ClosestPoint(b.center));
            return true;
        }

        static float Extent(Shape box, Vector3 axis)
        {
            return box.half.x * Math.Abs(Vector3.Dot(box.axes[0], axis)) + box.half.y * Math.Abs(Vector3.Dot(box.axes[1], axis))
                + box.half.z * Math.Abs(Vector3.Dot(box.axes[2], axis));
        }

        /// <summary>Face normal of the box nearest to an inside offset.</summary>
        static Vector3 MinAxis(Shape box, Vector3 rel)
        {
            int best = 0;
            float bestGap = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float gap = box.half[i] - Math.Abs(Vector3.Dot(rel, box.axes[i]));
                if (gap < bestGap) { bestGap = gap; best = i; }
            }
            return Vector3.Dot(rel, box.axes[best]) >= 0f ? box.axes[best] : -box.axes[best];
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2))
                    || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        /// <summary>
        /// One physics step: moves non-kinematic rigidbodies, then sends OnTriggerEnter / OnCollisionEnter for
        /// each pair of active enabled colliders that overlaps now and did not last step, one side having a Rigidbody.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                rb.Integrate(dt);

            var cols = new List<Collider>();
            var shapes = new List<Shape>();
            var bodies = new List<Rigidbody>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled)
                    continue;
                cols.Add(c);
                shapes.Add(c.GetShape());
                bodies.Add(c.attachedRigidbody);
            }

            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            var events = new List<Action>();
            // Only enter events come from this loop. Unlike Unity, this stub never sends
            // OnCollisionStay, OnCollisionExit, OnTriggerStay or OnTriggerExit. It also sends
            // OnCollisionEnter for pairs where neither body is non-kinematic, which Unity does
            // not.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb)))
                        continue;
                    Vector3 point, normal;
                    if (!Overlap(shapes[i], shapes[j], out point, out normal))
                        continue;
                    Collider a = cols[i], b = cols[j];
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        events.Add(() => Send(a, ra, "OnTriggerEnter", b));
                        events.Add(() => Send(b, rb, "OnTriggerEnter", a));
                    }
                    else
                    {
                        events.Add(() => Send(a, ra, "OnCollisionEnter", MakeCollision(b, point, normal)));
                        events.Add(() => Send(b, rb, "OnCollisionEnter", MakeCollision(a, point, -normal)));
                    }
                }
            touching = now;
            foreach (Action e in events)
                e();
        }

        static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal)
        {
            var cp = new ContactPoint { m_Point = point, m_Normal = normal };
            // Each collision carries a single contact point here, while Unity may report several
            // contacts for one collision.
            return new Collision { m_Collider = other, m_Contacts = new[] { cp } };
        }

        /// <summary>Sends to the collider's GameObject and, when it is another object, to its Rigidbody's.</summary>
        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self == null)
                return;
            GameObject go = self.gameObject;
            Engine.SendMessage(go, message, arg);
            if (body != null && body.gameObject != go)
                Engine.SendMessage(body.gameObject, message, arg);
        }
    }
}
