// Stand-in for UnityEngine (Unity is not here): Rigidbody2D, moved by Physics2D each fixed step unless kinematic.
namespace UnityEngine
{
	public enum CollisionDetectionMode2D { None, Continuous }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic, fixedAngle;
		public CollisionDetectionMode2D collisionDetectionMode;

		static Rigidbody2D() { Physics2D.Hook(); }

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
	}
}
