// Stand-in for the Unity engine: Rigidbody2D, a body that keeps its velocity and settings and moves its transform by them (no forces are solved).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>World units per second.</summary>
        public Vector2 velocity { get; set; }

        /// <summary>Share of Physics2D.gravity applied to a dynamic body.</summary>
        public float gravityScale { get; set; } = 1f;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;

        /// <summary>A body not simulated neither moves by itself nor touches anything.</summary>
        public bool simulated { get; set; } = true;

        /// <summary>Places the body at a world position at once.</summary>
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }

        /// <summary>Turns the body to a world angle in degrees around Z at once.</summary>
        public void MoveRotation(float angle)
        {
            transform.eulerAngles = new Vector3(0f, 0f, angle);
        }

        // Called by the frame loop when the object first becomes active: the body starts still (a
        // copy does not carry the original's velocity).
        private void Awake()
        {
            velocity = Vector2.zero;
        }

        // Called by the frame loop at each fixed step: moves by the velocity, then gravity changes it.
        private void FixedUpdate()
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            float deltaTime = Time.fixedDeltaTime;
            Vector2 move = velocity * deltaTime;
            transform.position += new Vector3(move.x, move.y, 0f);
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += Physics2D.gravity * gravityScale * deltaTime;
            }
        }
    }
}
