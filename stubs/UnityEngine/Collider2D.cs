// Stand-in for UnityEngine (Unity is not here): Collider2D, BoxCollider2D, CircleCollider2D, shaped by the transform's world position and scale (rotation ignored).
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		static Collider2D() { Physics2D.Hook(); }

		// World shape: an axis-aligned box of half size h around c, grown by radius r (a box has r = 0, a circle h = 0). A bare Collider2D is a 1 x 1 box.
		internal virtual void Shape(out Vector2 c, out Vector2 h, out float r) { Box(Vector2.one, out c, out h, out r); }

		protected void Box(Vector2 size, out Vector2 c, out Vector2 h, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(offset);
			h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			r = 0;
		}

		internal Rigidbody2D body { get { return GetComponentInParent<Rigidbody2D>(); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override void Shape(out Vector2 c, out Vector2 h, out float r) { Box(size, out c, out h, out r); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override void Shape(out Vector2 c, out Vector2 h, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(offset);
			h = Vector2.zero;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}
	}
}
