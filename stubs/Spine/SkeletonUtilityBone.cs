// Stand-in for spine-unity (not here): SkeletonUtilityBone, BoneFollower and BoundingBoxFollower. A bone is a plain transform,
// so a utility bone is the bone itself and has nothing to copy; a follower puts its object on its bone in LateUpdate.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonUtilityBone : MonoBehaviour
	{
		public enum Mode { Follow, Override }

		public Mode mode;
		public string boneName;
		public bool position, rotation, scale, zPosition, flip, flipX;

		public void SetMode(Mode mode, bool position, bool rotation, bool scale, bool zPosition, bool flip)
		{
			this.mode = mode;
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
			this.zPosition = zPosition;
			this.flip = flip;
		}

		public void FlipX(bool state)
		{
			flipX = state;
		}

		public void DoUpdate() { }
	}

	// Follows the bone named boneName (or after its own object) of the skeleton above it, while valid.
	public class BoneFollower : MonoBehaviour
	{
		public global::SkeletonRenderer skeletonRenderer;
		public string boneName;
		public bool valid = true, followBoneRotation = true, followZPosition = true;
		[NonSerialized] public Bone bone;

		public void Awake()
		{
			FindBone();
		}

		public virtual void LateUpdate()
		{
			if (!valid)
				return;
			if (bone == null)
				FindBone();
			if (bone == null || bone.transform == transform)
				return;
			var p = bone.transform.position;
			transform.position = followZPosition ? p : new Vector3(p.x, p.y, transform.position.z);
			if (followBoneRotation)
				transform.rotation = bone.transform.rotation;
		}

		void FindBone()
		{
			if (skeletonRenderer == null)
				skeletonRenderer = GetComponentInParent<global::SkeletonRenderer>();
			if (skeletonRenderer != null && skeletonRenderer.Skeleton != null)
				bone = skeletonRenderer.Skeleton.FindBone(string.IsNullOrEmpty(boneName) ? name : boneName);
		}
	}

	// The bounding box is the object's own collider, from the prefab data.
	public class BoundingBoxFollower : MonoBehaviour
	{
		public global::SkeletonRenderer skeletonRenderer;
		public string slotName;

		public void HandleReset(global::SkeletonRenderer renderer)
		{
			skeletonRenderer = renderer != null ? renderer : GetComponentInParent<global::SkeletonRenderer>();
		}
	}
}
