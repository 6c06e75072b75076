// Stand-in for Unity's physics and navigation, plain: axis-aligned bounds, raycasts, trigger
// enter/exit, rigidbodies moved by their velocity, spring joints and straight-line NavMesh agents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }

        public Bounds bounds
        {
            get
            {
                // Rotation is ignored: the box is the local size scaled by lossyScale around the
                // scaled center. Unity's world-space bounds instead enclose the rotated collider.
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(LocalSize, scale);
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, scale), new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 LocalCenter => Vector3.zero;
        internal override Vector3 LocalSize => new Vector3(2f * radius, height, 2f * radius);
    }

    public class CharacterController : CapsuleCollider
    {
        /// <summary>Moves the object; there are no collisions.</summary>
        public void Move(Vector3 motion) => transform.position = transform.position + motion;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic, freezeRotation;
        public float drag, angularDrag = 0.05f, mass = 1f;
        public Vector3 velocity;
        internal Vector3 m_Force;

        internal override void ResetClone() { m_Force = Vector3.zero; }

        /// <summary>Acts as a force over the next physics step.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) m_Force = m_Force + force;
        }
    }

    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<T> Live<T>() where T : Component =>
            Host.s_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components.OfType<T>()).ToList();

        static IEnumerable<Collider> Colliders() => Live<Collider>().Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, ~0);

        /// <summary>The nearest enabled non-trigger collider whose bounds the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Colliders())
            {
                // Triggers are always skipped here. Unity's Raycast hits triggers by default,
                // unless Physics.queriesHitTriggers is turned off.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Enters(ray, c.bounds, out float t) && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
            }
            return hitInfo.collider != null;
        }

        // Slab test; a ray that starts inside the bounds does not enter them.
        static bool Enters(Ray ray, Bounds b, out float enter)
        {
            float near = 0f, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] > lo[i] && o[i] < hi[i];
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { enter = 0f; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            enter = near;
            return !inside && near <= far;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        static bool HasBody(Collider c) => c.GetComponent<Rigidbody>() != null || c.GetComponent<CharacterController>() != null;

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Live<Rigidbody>())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity = (rb.velocity + rb.m_Force * (dt / rb.mass)) * System.Math.Max(0f, 1f - rb.drag * dt);
                    rb.transform.position = rb.transform.position + rb.velocity * dt;
                }
                rb.m_Force = Vector3.zero;
            }
            foreach (SpringJoint joint in Live<SpringJoint>())
                if (joint.connectedBody != null)
                {
                    // The connected body is teleported onto the joint and its velocity zeroed, so
                    // the link is rigid. A Unity SpringJoint instead pulls the bodies together
                    // with a spring force and damper.
                    joint.connectedBody.transform.position = joint.transform.position;
                    joint.connectedBody.velocity = Vector3.zero;
                }
            foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>()) agent.Step(dt);

            // Trigger enter and exit; a pair whose collider is gone or disabled is dropped silently.
            List<Collider> colliders = Colliders().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && (HasBody(a) || HasBody(b)) && Overlap(a.bounds, b.bounds))
                        now.Add((a, b));
                }
            foreach ((Collider a, Collider b) in now.Where(p => !s_Touching.Contains(p)).ToList())
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
            foreach ((Collider a, Collider b) in s_Touching.Where(p => !now.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)).ToList())
            {
                a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Straight lines, no mesh: moves toward its destination at its speed, halting within stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 velocity { get; private set; }
        Vector3? m_Destination;

        internal override void ResetClone() { m_Destination = null; velocity = Vector3.zero; }

        public Vector3 destination
        {
            get => m_Destination ?? transform.position;
            set => m_Destination = value;
        }

        public void Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_Destination = null;
        }

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!enabled || isStopped || m_Destination == null) return;
            Vector3 to = m_Destination.Value - transform.position;
            float distance = to.magnitude;
            if (distance <= stoppingDistance) return;
            Vector3 motion = to / distance * System.Math.Min(speed * dt, distance);
            transform.position = transform.position + motion;
            velocity = motion / dt;
        }
    }
}
