// Stand-in for tk2d (2D Toolkit): tk2dUILayout, a box whose bounds (world space) can be set and reshaped.
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
	// Local bounds, from the prefab data.
	public Vector3 bMin = new Vector3(-1, -1, 0), bMax = new Vector3(1, 1, 0);

	public Vector3 GetMinBounds() { return transform.position + bMin; }
	public Vector3 GetMaxBounds() { return transform.position + bMax; }

	public void SetBounds(Vector3 min, Vector3 max)
	{
		bMin = min - transform.position;
		bMax = max - transform.position;
	}

	public void Reshape(Vector3 dMin, Vector3 dMax, bool updateChildren)
	{
		bMin += dMin;
		bMax += dMax;
	}
}
