// Stand-in for UnityEngine (Unity is not here): Physics2D (bodies moved each fixed step, casts, overlaps, trigger messages) and RaycastHit2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static readonly Vector2 earth = new Vector2(0, -9.81f);
		public static Vector2 gravity = earth;
		static List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();

		static Physics2D()
		{
			Engine.OnFixedStep += Step;
			Engine.OnReset += () => { contacts.Clear(); gravity = earth; };
		}

		// Colliders and bodies register by being made: the first one runs the static constructor above.
		internal static void Hook() { }

		// Components of the scene's active objects (enabled ones, for colliders and 3D colliders), in the order the objects were made.
		internal static List<T> Live<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var g in Engine.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.comps)
						if (c is T t && !c.destroyed && !(c is Behaviour b && !b.enabled) && !(c is Collider d && !d.enabled)) l.Add(t);
			return l;
		}

		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (var b in Live<Rigidbody2D>())
			{
				if (b.isKinematic)
					continue;
				b.velocity = new Vector2(b.velocity.x + gravity.x * b.gravityScale * dt, b.velocity.y + gravity.y * b.gravityScale * dt);
				b.position = new Vector2(b.position.x + b.velocity.x * dt, b.position.y + b.velocity.y * dt);
			}
			var live = Live<Collider2D>();
			var now = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], c = live[j];
					Rigidbody2D ra = a.body, rc = c.body;
					if ((a.isTrigger || c.isTrigger) && ((Object)ra != null || (Object)rc != null) && ra != rc)
					{
						c.Shape(out var cc, out var ch, out var cr);
						if (Touch(a, cc, ch, cr)) now.Add((a, c));
					}
				}
			var old = contacts;
			contacts = now;
			foreach (var p in now) if (p.Item1.enabled && p.Item2.enabled) Send(p, old.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D"); // none once a message disabled one
			foreach (var p in old) if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
		}

		static void Send((Collider2D, Collider2D) p, string message)
		{
			To(p.Item1, p.Item2, message);
			To(p.Item2, p.Item1, message);
		}

		// Unity's way: to the collider's object, and to its Rigidbody2D's object when that is another one.
		static void To(Collider2D c, Collider2D other, string message)
		{
			if ((Object)c == null || !c.gameObject.activeInHierarchy) return;
			c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var b = c.body;
			if ((Object)b != null && b.gameObject != c.gameObject) b.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		// Whether collider a touches the rounded box (c, h, r).
		static bool Touch(Collider2D a, Vector2 c, Vector2 h, float r)
		{
			a.Shape(out var ac, out var ah, out var ar);
			float dx = Math.Max(0, Math.Abs(ac.x - c.x) - ah.x - h.x), dy = Math.Max(0, Math.Abs(ac.y - c.y) - ah.y - h.y);
			return dx * dx + dy * dy <= (ar + r) * (ar + r);
		}

		static bool InMask(Component c, int mask) { return (mask & 1 << c.gameObject.layer) != 0; }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, 0, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, 0, direction, distance, layerMask);
		}

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, radius, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			return Cast(origin, radius, direction, distance, layerMask);
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
		{
			return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
		}

		// Lowest z first, as Unity picks.
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
		{
			return Live<Collider2D>().Where(c => InMask(c, layerMask) && Touch(c, point, Vector2.zero, radius)).OrderBy(c => c.transform.position.z).ToArray();
		}

		// Sweeps a circle (a ray when radius is 0); a shape that already holds the start is hit at distance 0. Nearest first.
		static RaycastHit2D[] Cast(Vector2 o, float radius, Vector2 direction, float distance, int mask)
		{
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			var d = len > 0 ? new Vector2(direction.x / len, direction.y / len) : Vector2.zero;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Live<Collider2D>())
			{
				if (!InMask(c, mask)) continue;
				c.Shape(out var cc, out var h, out var r);
				float t = Sweep(new Vector2(o.x - cc.x, o.y - cc.y), d, h, r + radius);
				if (t < 0 || t > distance) continue;
				var p = new Vector2(o.x + d.x * t, o.y + d.y * t);
				var q = new Vector2(Math.Clamp(p.x, cc.x - h.x, cc.x + h.x), Math.Clamp(p.y, cc.y - h.y, cc.y + h.y));
				float vx = p.x - q.x, vy = p.y - q.y, v = (float)Math.Sqrt(vx * vx + vy * vy);
				var point = v > r ? new Vector2(q.x + vx * r / v, q.y + vy * r / v) : p;
				hits.Add(new RaycastHit2D { collider = c, point = point, distance = t });
			}
			return hits.OrderBy(x => x.distance).ToArray();
		}

		// Ray from m (relative to the shape's centre) along unit d against the box of half size h grown by r; -1 when missed.
		static float Sweep(Vector2 m, Vector2 d, Vector2 h, float r)
		{
			float t = Min(Box(m, d, h.x + r, h.y), Box(m, d, h.x, h.y + r));
			if (r > 0)
				for (int i = 0; i < 4; i++)
					t = Min(t, Circle(m.x - (i % 2 == 0 ? h.x : -h.x), m.y - (i < 2 ? h.y : -h.y), d, r));
			return t;
		}

		static float Min(float a, float b) { return a < 0 ? b : b < 0 ? a : Math.Min(a, b); }

		static float Box(Vector2 m, Vector2 d, float hx, float hy)
		{
			float tin = 0, tout = float.PositiveInfinity;
			return Slab(m.x, d.x, hx, ref tin, ref tout) && Slab(m.y, d.y, hy, ref tin, ref tout) ? tin : -1;
		}

		internal static bool Slab(float o, float d, float h, ref float tin, ref float tout)
		{
			if (d == 0) return Math.Abs(o) <= h;
			float a = (-h - o) / d, b = (h - o) / d;
			tin = Math.Max(tin, Math.Min(a, b));
			tout = Math.Min(tout, Math.Max(a, b));
			return tin <= tout;
		}

		static float Circle(float mx, float my, Vector2 d, float r)
		{
			float c = mx * mx + my * my - r * r, b = mx * d.x + my * d.y;
			if (c <= 0) return 0;
			float disc = b * b - c;
			return b >= 0 || disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
		}
	}
}
