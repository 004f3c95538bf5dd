// Stand-in for the game engine's physics and navigation (UnityEngine Collider, SphereCollider, Rigidbody,
// Physics.Raycast, LayerMask, triggers; UnityEngine.AI NavMeshAgent moving in a straight line on the ground, y = 0).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.position + transform.rotation * center;
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Does nothing in this stub, so no body moves, unlike Unity, which applies the force to
        /// the body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Rigidbody rigidbody;
        public Vector3 point;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Target" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        /// <summary>
        /// A name not in the list gives layer -1, and in C# 1 &lt;&lt; -1 sets bit 31, whereas
        /// Unity's GetMask skips names it does not know.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public static class Physics
    {
        static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        /// <summary>
        /// With no mask given, this stub tests every layer, including Ignore Raycast, while Unity's
        /// default mask leaves that layer out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = default;
            var dir = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Engine.LiveComponents<SphereCollider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var toCenter = c.WorldCenter - origin;
                if (toCenter.sqrMagnitude <= c.radius * c.radius) continue; // a collider holding the origin is not hit
                float along = Vector3.Dot(toCenter, dir);
                float miss = toCenter.sqrMagnitude - along * along;
                if (along < 0 || miss > c.radius * c.radius) continue;
                float d = along - (float)Math.Sqrt(c.radius * c.radius - miss);
                if (d > maxDistance || d >= best) continue;
                best = d;
                Transform t = c.transform;
                Rigidbody rb = null;
                for (var p = t; p != null && rb == null; p = p.parent) rb = p.GetComponent<Rigidbody>();
                hitInfo = new RaycastHit { transform = t, rigidbody = rb, point = origin + dir * d };
            }
            return best < float.MaxValue;
        }

        internal static void Reset() => touching.Clear();

        /// <summary>Moves the agents, then raises OnTriggerEnter once per entry into a trigger.</summary>
        internal static void Step()
        {
            foreach (var agent in Engine.LiveComponents<AI.NavMeshAgent>().ToList()) agent.Move(Time.deltaTime);
            var all = Engine.LiveComponents<SphereCollider>().Where(c => c.enabled).ToList();
            // Any trigger sphere overlapping any non-trigger sphere raises the event here, with no
            // Rigidbody needed and no OnTriggerStay or OnTriggerExit, unlike Unity, which needs a
            // Rigidbody on one of the pair.
            foreach (var trigger in all.Where(c => c.isTrigger))
                foreach (var other in all.Where(c => !c.isTrigger && c.gameObject != trigger.gameObject))
                {
                    float r = trigger.radius + other.radius;
                    bool overlap = (trigger.WorldCenter - other.WorldCenter).sqrMagnitude <= r * r;
                    if (!overlap) { touching.Remove((trigger, other)); continue; }
                    if (!touching.Add((trigger, other))) continue;
                    foreach (var mb in trigger.gameObject.components.OfType<MonoBehaviour>().Where(m => m.live).ToList()) Engine.Call(mb, "OnTriggerEnter", other);
                    foreach (var mb in other.gameObject.components.OfType<MonoBehaviour>().Where(m => m.live).ToList()) Engine.Call(mb, "OnTriggerEnter", trigger);
                }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        Vector3 target;

        public Vector3 destination { get => target; set => SetDestination(value); }
        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
        public float remainingDistance => hasPath ? Vector3.Distance(Ground(transform.position), Ground(target)) : 0;
        static Vector3 Ground(Vector3 v) => new Vector3(v.x, 0, v.z);

        internal override void OnEnabledChanged()
        {
            if (enabled && gameObject.activeInHierarchy) return;
            hasPath = false; isStopped = false; velocity = Vector3.zero;
        }

        /// <summary>
        /// stoppingDistance is unused here, so the agent keeps full speed right onto the target,
        /// unlike Unity, which stops within stoppingDistance.
        /// </summary>
        internal void Move(float dt)
        {
            if (!enabled || !hasPath || isStopped) { velocity = Vector3.zero; return; }
            var to = Ground(target) - Ground(transform.position);
            float step = speed * dt;
            if (to.magnitude <= step) { transform.position = Ground(target); hasPath = false; velocity = Vector3.zero; return; }
            velocity = to.normalized * speed;
            transform.position = Ground(transform.position) + to.normalized * step;
        }
    }
}
