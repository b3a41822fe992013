// Stand-in for the Unity engine's physics (UnityEngine): rigidbodies that move by their velocity and
// gravity each step, colliders with bounds, and Raycast against those bounds. A plain stand-in with
// no collision solving: contacts are delivered by the host (Host.Contact).
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum ForceMode2D { Force, Impulse }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static int defaultSolverVelocityIterations = 1;

        /// <summary>True when the ray meets another collider's bounds within the distance; a
        /// collider whose bounds hold the origin is the caster's own and is skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                Bounds b = c.bounds;
                // Hits are tested against each collider's axis-aligned bounds, so a sphere is hit
                // as its enclosing box; Unity tests the collider's own shape.
                if (c.enabled && !b.Contains(origin) && b.IntersectRay(origin, direction.normalized, out d) && d <= maxDistance)
                    return true;
            }
            return false;
        }

        /// <summary>One step: velocity gains gravity, then drag damps it, then the body moves.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (rb.useGravity)
                    rb.velocity += gravity * dt;
                rb.velocity *= Mathf.Clamp01(1 - dt * rb.drag);
                rb.transform.position += rb.velocity * dt;
                if (rb.angularVelocity.magnitude > 0)
                    rb.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.rotation;
            }
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                rb.velocity += (Vector2)(gravity * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * rb.transform.rotation;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float drag;
        public float mass = 1;

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (mode == ForceMode2D.Impulse ? 1 / mass : Time.fixedDeltaTime / mass);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Torque is divided by mass here, where Unity divides it by the body's rotational
            // inertia.
            angularVelocity += torque * (mode == ForceMode2D.Impulse ? 1 / mass : Time.fixedDeltaTime / mass) * Mathf.Rad2Deg;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;

        public abstract Bounds bounds { get; }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        /// <summary>The body on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; private set; }
        public Vector3 relativeVelocity { get; private set; }

        internal Collision(GameObject other, Vector3 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }
    }
}
