// Stand-in for the Unity engine, not a rebuild: plain physics, a floor at y = 0 and colliders that are all
// spheres (a centre offset from their object, unturned, and a radius).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { Ignore }

    public enum ForceMode { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8 }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter => transform.position + center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Vector3 ClosestPoint(Vector3 position)
        {
            var offset = position - worldCenter;
            return offset.magnitude <= radius ? position : worldCenter + offset.normalized * radius;
        }
    }

    public class SphereCollider : Collider { }

    public class CharacterController : Collider
    {
        /// <summary>Moves, stays on the floor and steps sideways out of each collider it runs into, reporting it.</summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            // Unlike Unity's CharacterController, which sweeps its capsule and returns collision
            // flags, this Move teleports by the whole motion, lifts the sphere's bottom to y = 0,
            // and only then pushes out sideways.
            p.y = Math.Max(p.y, radius - center.y);
            transform.position = p;
            foreach (var other in Physics.Colliders(~0))
            {
                var apart = worldCenter - other.worldCenter;
                var side = new Vector3(apart.x, 0, apart.z);
                var reach = radius + other.radius;
                if (other.gameObject == gameObject || apart.magnitude >= reach || side.magnitude < 1e-4f) continue;
                transform.position += side.normalized * ((float)Math.Sqrt(reach * reach - apart.y * apart.y) - side.magnitude);
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = other, normal = apart.normalized });
            }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 normal;
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.deltaTime);
        }

        /// <summary>No turning here: the force acts as at the centre.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        internal void Step()
        {
            if (useGravity) velocity += Physics.gravity * Time.deltaTime;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            var p = transform.position + velocity * Time.deltaTime;
            var shape = GetComponent<Collider>();
            var bottom = shape && shape.enabled ? shape.center.y - shape.radius : 0f;
            if (p.y + bottom <= 0)
            {
                // Resting on the floor, where it slows down.
                p.y = -bottom;
                velocity = new Vector3(velocity.x * 0.9f, Math.Max(velocity.y, 0), velocity.z * 0.9f);
            }
            transform.position = p;
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Colliders(int layerMask) =>
            EngineLoop.Components<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0).ToList();

        /// <summary>
        /// Here the floor counts as a hit whenever the sphere reaches down to y = 0. Unity's
        /// CheckSphere tests colliders only.
        /// </summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            position.y <= radius || OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;

        /// <summary>
        /// The trigger argument is ignored here, unlike Unity, which applies it.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Colliders(layerMask).Where(c => (c.worldCenter - position).magnitude <= radius + c.radius).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            SphereCast(origin, radius, direction, out hitInfo, maxDistance, ~0);

        /// <summary>The nearest collider the swept sphere meets; one it already overlaps at the start is not reported.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var c in Colliders(layerMask))
            {
                var reach = radius + c.radius;
                var start = origin - c.worldCenter;
                var along = Vector3.Dot(start, direction);
                var square = along * along - Vector3.Dot(start, start) + reach * reach;
                if (start.magnitude < reach || square < 0) continue;
                var distance = -along - (float)Math.Sqrt(square);
                if (distance < 0 || distance > maxDistance || hitInfo.collider && distance >= hitInfo.distance) continue;
                var normal = (origin + direction * distance - c.worldCenter).normalized;
                hitInfo = new RaycastHit { point = c.worldCenter + normal * c.radius, distance = distance, collider = c };
            }
            return hitInfo.collider;
        }

        /// <summary>Moves the bodies, then sends OnCollisionEnter to both sides of each new contact that has a body.</summary>
        internal static void Step()
        {
            foreach (var body in EngineLoop.Components<Rigidbody>())
            {
                if (!body.isKinematic) body.Step();
            }
            var colliders = Colliders(~0);
            var touching = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unlike Unity, a pair counts here even when its only body is kinematic, and
                    // no OnCollisionStay or OnCollisionExit is ever sent. A contact is new when
                    // the pair was not touching in the previous step.
                    if (a.gameObject == b.gameObject || !a.attachedRigidbody && !b.attachedRigidbody
                        || (a.worldCenter - b.worldCenter).magnitude > a.radius + b.radius + 0.01f) continue;
                    touching.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            _touching = touching;
        }
    }
}
