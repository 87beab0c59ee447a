// Stand-in for the Unity engine: plain physics, written from the game's calls. Colliders are
// spheres. Each physics step moves bodies that are not kinematic by velocity and gravity, then
// sends OnTriggerEnter, OnTriggerStay and OnTriggerExit for overlapping pairs of which one is a
// trigger, to the scripts on both colliders' objects and on the object of each one's Rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force / mass * Engine.FixedTime;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;

        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
    }

    public static class Physics
    {
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider the ray meets within the distance; a collider that holds the origin
        /// is not met.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool hit = false;
            foreach (Collider collider in Engine.colliders)
            {
                if (!Engine.IsLive(collider.gameObject))
                {
                    continue;
                }

                Vector3 offset = origin - collider.transform.position;
                float c = offset.sqrMagnitude - collider.radius * collider.radius;
                if (c <= 0)
                {
                    continue;
                }

                float b = Vector3.Dot(offset, d);
                float disc = b * b - c;
                if (disc < 0)
                {
                    continue;
                }

                float t = -b - (float)System.Math.Sqrt(disc);
                if (t >= 0 && t <= maxDistance && (!hit || t < hitInfo.distance))
                {
                    hit = true;
                    hitInfo.collider = collider;
                    hitInfo.distance = t;
                    hitInfo.point = origin + d * t;
                }
            }

            return hit;
        }

        internal static void Clear()
        {
            touching.Clear();
        }

        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in Engine.bodies.ToArray())
            {
                if (!body.isKinematic && Engine.IsLive(body.gameObject))
                {
                    if (body.useGravity)
                    {
                        body.velocity += gravity * deltaTime;
                    }

                    body.transform.position += body.velocity * deltaTime;
                }
            }

            List<Collider> live = new List<Collider>();
            List<Vector3> centres = new List<Vector3>();
            List<Rigidbody> owners = new List<Rigidbody>();
            foreach (Collider collider in Engine.colliders)
            {
                if (Engine.IsLive(collider.gameObject))
                {
                    live.Add(collider);
                    centres.Add(collider.transform.position);
                    owners.Add(collider.attachedRigidbody);
                }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> order = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((!live[i].isTrigger && !live[j].isTrigger) || owners[i] == owners[j])
                    {
                        continue;
                    }

                    float reach = live[i].radius + live[j].radius;
                    if ((centres[i] - centres[j]).sqrMagnitude < reach * reach)
                    {
                        now.Add((live[i], live[j]));
                        order.Add((live[i], live[j]));
                    }
                }
            }

            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach ((Collider a, Collider b) pair in order)
            {
                if (Eligible(pair.a, pair.b))
                {
                    Dispatch(before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", pair.a, pair.b);
                }
            }

            foreach ((Collider a, Collider b) pair in before)
            {
                if (!now.Contains(pair) && Engine.IsLive(pair.a.gameObject) && Engine.IsLive(pair.b.gameObject))
                {
                    Dispatch("OnTriggerExit", pair.a, pair.b);
                }
            }
        }

        private static bool Eligible(Collider a, Collider b)
        {
            return (a.isTrigger || b.isTrigger) && Engine.IsLive(a.gameObject) && Engine.IsLive(b.gameObject);
        }

        private static void Dispatch(string message, Collider a, Collider b)
        {
            SendTo(message, a, b);
            SendTo(message, b, a);
        }

        private static void SendTo(string message, Collider self, Collider other)
        {
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }

            foreach (GameObject target in targets)
            {
                foreach (Component component in target.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.destroyed && Eligible(self, other))
                    {
                        behaviour.Send(message, other);
                    }
                }
            }
        }
    }
}
