// Stand-in for UnityEngine (Unity is not here): Camera, orthographic, looking along +z at the fixed screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Half the screen's height in world units (720 px at 100 px a meter).
		public float orthographicSize = 3.6f;

		// The enabled camera named "Main Camera", else the first enabled one.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var cam in Physics2D.Live<Camera>())
				{
					if (cam.name == "Main Camera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
	}
}
