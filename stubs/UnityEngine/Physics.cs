// Stand-in for the Unity engine (not the engine itself): plain physics. A body with an enabled
// sphere collider (a ball) moves under gravity each fixed step; when it touches a box without a
// body, both get OnTriggerEnter or OnCollisionEnter, and a solid box bounces it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public float mass = 1;

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        /// <summary>
        /// Unlike Unity, the mode is ignored and the torque, divided by mass, is added to
        /// angularVelocity at once; Unity's default Force mode also scales it by the step and uses
        /// the inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += transform.rotation * torque / mass;

        // Pushes away from the explosion, weaker with distance, nothing past the radius.
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0)
        {
            Vector3 d = transform.position - position;
            if (d.magnitude > radius) return;
            AddForce(d.normalized * force * (1 - d.magnitude / radius), ForceMode.Force);
        }

        void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
    }

    public class SphereCollider : Collider { public float radius = 0.5f; }

    // Boxes stand upright: their object's scale counts, its rotation does not.
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static float bounciness = 0.5f;
        const float skin = 0.01f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Unlike Unity, only Enter messages are sent, never Stay or Exit, and only moving spheres
        /// meet boxes without a Rigidbody; angularVelocity never turns anything.
        /// </summary>
        internal static void Step(float dt)
        {
            var balls = new List<SphereCollider>();
            var boxes = new List<BoxCollider>();
            foreach (GameObject g in EngineLoop.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is SphereCollider s && s.enabled && g.GetComponent<Rigidbody>() != null) balls.Add(s);
                        else if (c is BoxCollider b && b.enabled && g.GetComponent<Rigidbody>() == null) boxes.Add(b);
            var now = new HashSet<(Collider, Collider)>();
            foreach (SphereCollider ball in balls)
            {
                Rigidbody body = ball.GetComponent<Rigidbody>();
                if (body.useGravity) body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
                foreach (BoxCollider box in boxes)
                {
                    Vector3 centre = ball.transform.position + ball.center;
                    Vector3 size = Transform.Scale(box.size, box.transform.lossyScale);
                    Vector3 min = box.transform.position + Transform.Scale(box.center, box.transform.lossyScale) - size / 2, max = min + size;
                    var closest = new Vector3(Mathf.Clamp(centre.x, min.x, max.x), Mathf.Clamp(centre.y, min.y, max.y), Mathf.Clamp(centre.z, min.z, max.z));
                    Vector3 normal = centre - closest;
                    if (normal.magnitude > ball.radius + skin) continue;
                    now.Add((ball, box));
                    if (!box.isTrigger)
                    {
                        if (normal.magnitude < 1e-5f) normal = new Vector3(0, 1, 0);
                        body.transform.position += normal.normalized * (ball.radius - normal.magnitude);
                        float vn = Vector3.Dot(body.velocity, normal.normalized);
                        if (vn < 0) body.velocity -= normal.normalized * vn * (vn < -1 ? 1 + bounciness : 1);
                    }
                    if (touching.Contains((ball, box))) continue;
                    if (box.isTrigger)
                    {
                        Tell(ball.gameObject, "OnTriggerEnter", box);
                        Tell(box.gameObject, "OnTriggerEnter", ball);
                    }
                    else
                    {
                        var at = new[] { new ContactPoint { point = closest } };
                        Tell(ball.gameObject, "OnCollisionEnter", new Collision { collider = box, contacts = at });
                        Tell(box.gameObject, "OnCollisionEnter", new Collision { collider = ball, contacts = at });
                    }
                }
            }
            touching = now;
        }

        static void Tell(GameObject g, string message, object argument)
        {
            // Only active and enabled scripts hear it; Unity also sends these messages to disabled
            // scripts.
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && b.isActiveAndEnabled) EngineLoop.Send(b, message, argument);
        }
    }
}
