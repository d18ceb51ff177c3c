// Stand-in for UnityEngine (Unity is not here): 3D Physics raycasts for UI hit tests, Ray, RaycastHit, Collider, BoxCollider (axis-aligned boxes, world position and scale).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = Physics.Unit(direction);
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		internal virtual Vector3 Size { get { return Vector3.one; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;

		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	public static class Physics
	{
		internal static Vector3 Unit(Vector3 v)
		{
			float len = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return len > 0 ? new Vector3(v.x / len, v.y / len, v.z / len) : Vector3.zero;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = RaycastAll(ray.origin, ray.direction, maxDistance, layerMask).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			return Raycast(ray, out _, maxDistance, layerMask);
		}

		// Each collider is its box (size x world scale) around its world centre; a ray starting inside is hit at 0. Nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			var d = Unit(direction);
			var hits = new List<RaycastHit>();
			foreach (var c in Physics2D.Live<Collider>())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				Vector3 s = c.transform.lossyScale, p = c.transform.TransformPoint(c.Center), size = c.Size;
				float tin = 0, tout = float.PositiveInfinity;
				if (Physics2D.Slab(origin.x - p.x, d.x, Math.Abs(size.x * s.x) / 2, ref tin, ref tout) && Physics2D.Slab(origin.y - p.y, d.y, Math.Abs(size.y * s.y) / 2, ref tin, ref tout)
					&& Physics2D.Slab(origin.z - p.z, d.z, Math.Abs(size.z * s.z) / 2, ref tin, ref tout) && tin <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = tin });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
