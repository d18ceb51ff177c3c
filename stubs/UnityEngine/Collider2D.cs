// Stand-in for UnityEngine (Unity is not here): Collider2D, BoxCollider2D, CircleCollider2D; each registers with Physics2D when created.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		public Collider2D() { Physics2D.colliders.Add(this); }

		// World shape: an axis-aligned box of half size h around c, grown by radius r (a box has r = 0, a circle h = 0).
		internal virtual void Shape(out Vector2 c, out Vector2 h, out float r) { Box(new Vector2(1, 1), out c, out h, out r); }

		protected void Box(Vector2 size, out Vector2 c, out Vector2 h, out float r)
		{
			Vector2 s = Scale(transform);
			c = transform.TransformPoint(offset);
			h = new Vector2(size.x * s.x / 2, size.y * s.y / 2);
			r = 0;
		}

		internal static Vector3 Scale(Transform t)
		{
			float x = 1, y = 1, z = 1;
			for (; t != null; t = t.parent) { x *= t.localScale.x; y *= t.localScale.y; z *= t.localScale.z; }
			return new Vector3(Math.Abs(x), Math.Abs(y), Math.Abs(z));
		}

		internal Rigidbody2D body { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override void Shape(out Vector2 c, out Vector2 h, out float r) { Box(size, out c, out h, out r); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override void Shape(out Vector2 c, out Vector2 h, out float r)
		{
			Vector2 s = Scale(transform);
			c = transform.TransformPoint(offset);
			h = Vector2.zero;
			r = radius * Math.Max(s.x, s.y);
		}
	}
}
