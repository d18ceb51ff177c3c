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

	// The bounding box is the object's own collider, from the prefab data. After the skeleton is animated it is on while the
	// current animation of track 0 shows the box of the slot slotName (or the object's name), off otherwise; a skeleton whose
	// data gives that slot no box anywhere leaves the collider as the prefab has it.
	public class BoundingBoxFollower : MonoBehaviour
	{
		public global::SkeletonRenderer skeletonRenderer;
		public string slotName;

		public void HandleReset(global::SkeletonRenderer renderer)
		{
			skeletonRenderer = renderer != null ? renderer : GetComponentInParent<global::SkeletonRenderer>();
		}

		public void LateUpdate()
		{
			if (skeletonRenderer == null)
				HandleReset(null);
			var animation = skeletonRenderer as SkeletonAnimation;
			string slot = string.IsNullOrEmpty(slotName) ? name : slotName;
			if (animation == null || animation.state == null || !animation.Skeleton.Data.Animations.Exists(a => a.boxes.ContainsKey(slot)))
				return;
			var entry = animation.state.GetCurrent(0);
			float[] box = null;
			float time = entry == null ? 0 : entry.Loop ? entry.Time % Math.Max(entry.Animation.Duration, 0.01f) : entry.Time;
			bool attached = entry != null && entry.Animation.boxes.TryGetValue(slot, out box) && box[0] <= time && time < box[1];
			foreach (var collider in GetComponents<Collider2D>())
				collider.enabled = attached;
		}
	}
}
