// Stand-in for the Unity engine: rigidbodies, sphere colliders and the physics step.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only two modes exist here; Unity also has Impulse and VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        bool kinematic;
        Vector3 force, acceleration;

        public float mass = 1f;
        public Vector3 velocity;

        // Setting it zeroes the velocity; kinematic bodies neither move nor take force.
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                velocity = force = acceleration = Vector3.zero;
            }
        }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // Applied at the next physics step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic)
            {
                return;
            }
            if (mode == ForceMode.Force)
            {
                this.force += force;
            }
            else
            {
                acceleration += force;
            }
        }

        internal void Step(float dt)
        {
            if (!kinematic)
            {
                // No gravity is added here, unlike Unity, where a rigidbody falls under
                // Physics.gravity by default.
                velocity += (force / Mathf.Max(mass, 1e-7f) + acceleration) * dt;
                position += velocity * dt;
            }
            force = acceleration = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual float worldRadius => 0f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float worldRadius => radius * transform.worldScale;
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;

        internal Collision(Collider other) => collider = other;
    }

    public static class Physics
    {
        internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        // Rigidbodies and enabled colliders of active scene objects.
        static List<T> Live<T>() where T : Component
            => Engine.Find<T>(Engine.SceneObjects()).FindAll(c => !(c is Collider col && !col.enabled));

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Live<Collider>().FindAll(c => Vector3.Distance(c.transform.position, position) < radius + c.worldRadius).ToArray();
        }

        static bool Dynamic(Collider c)
        {
            Rigidbody rb = c.GetComponent<Rigidbody>();
            return rb != null && !rb.isKinematic;
        }

        // Moves the bodies by their velocity, then reports the pairs of spheres that have just begun to overlap.
        internal static void Step(float dt)
        {
            Live<Rigidbody>().ForEach(rb => rb.Step(dt));

            List<Collider> colliders = Live<Collider>();
            var now = new HashSet<(int, int)>();
            var began = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Overlaps are only detected, never resolved: bodies pass through each other
                    // here, while Unity pushes colliding solid bodies apart.
                    if (a.gameObject == b.gameObject || Vector3.Distance(a.transform.position, b.transform.position) >= a.worldRadius + b.worldRadius)
                    {
                        continue;
                    }
                    (int, int) key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    if (!touching.Contains(key))
                    {
                        began.Add((a, b));
                    }
                }
            }
            touching = now;

            // Only the Enter messages are sent; Unity also sends the Stay and Exit ones.
            foreach ((Collider a, Collider b) in began)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
                else if (Dynamic(a) || Dynamic(b))
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision(b));
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
        }
    }
}
