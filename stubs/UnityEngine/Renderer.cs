// Stand-in for UnityEngine (Unity is not here): Renderer and MeshRenderer; bounds are the local bounds (blank 1 x 1, or what a sprite sets) placed by the transform.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Bounds localBounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));

		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = Vector3.Scale(localBounds.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(localBounds.center), size);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
