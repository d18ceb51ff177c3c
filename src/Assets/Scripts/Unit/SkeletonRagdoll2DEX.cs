using System;
using UnityEngine;

// The ragdoll of a unit whose skeleton has no Die animation: ragdollParent holds its parts (children with a Rigidbody2D,
// the head named "Head"). Enabled, it shows; a hit throws the parts from the hit point, a head shot sends the head off alone.
public class SkeletonRagdoll2DEX : MonoBehaviour
{
	const float Force = 5f;

	public GameObject ragdollParent;
	Rigidbody2D[] parts;
	Vector3[] poses;

	void Awake()
	{
		parts = ragdollParent.GetComponentsInChildren<Rigidbody2D>(true);
		poses = Array.ConvertAll(parts, part => part.transform.localPosition);
	}

	public Transform Head { get { return ragdollParent.transform.FindInChildren("Head"); } }

	public bool IsSplitHead { get; private set; }

	public bool EnabledRagdoll { set { ragdollParent.SetActive(value); } }

	public void reset()
	{
		EnabledRagdoll = false;
		IsSplitHead = false;
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].transform.localPosition = poses[i];
			parts[i].velocity = Vector2.zero;
		}
	}

	public void AddForce(Vector2 hit, Vector2 direction, float power, bool head = false)
	{
		IsSplitHead = head && Head != null;
		foreach (var part in parts)
		{
			if (IsSplitHead && part.transform != Head) continue;
			var away = ((Vector2)part.transform.position - hit).normalized;
			var velocity = (direction.normalized + away * 0.5f + Vector2.up) * power * Force;
			part.velocity = IsSplitHead ? velocity * 1.5f : velocity;
		}
	}
}
