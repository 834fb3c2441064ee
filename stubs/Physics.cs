// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies that move by their velocity and
// turn by their angular velocity each frame. There is no collision detection: the host reports
// contacts through Engine.Touch and Engine.Bump.
namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool simulated = true;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (Scale(mode) / mass);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque * Scale(mode) / mass;
        }

        public void MoveRotation(float angle)
        {
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }

        static float Scale(ForceMode2D mode)
        {
            return mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f;
        }

        internal void Step()
        {
            if (simulated && !isKinematic && gameObject.activeInHierarchy)
            {
                transform.position += (Vector3)(velocity * Time.deltaTime);
                transform.Rotate(new Vector3(0, 0, angularVelocity * Time.deltaTime));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public readonly GameObject gameObject;
        public Collision2D(GameObject other) { gameObject = other; }
    }
}
