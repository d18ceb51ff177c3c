// Stand-in for the Spine runtime (spine-csharp is not here): Skeleton, SkeletonData, Skin and Bone. Bones are plain transforms.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Skin
	{
		public string Name;
	}

	public class SkeletonData
	{
		public readonly List<Skin> Skins = new List<Skin> { new Skin { Name = "default" } };
		public readonly List<Animation> Animations = new List<Animation>();
		public readonly List<EventData> Events = new List<EventData>();

		public Skin FindSkin(string name) { return Skins.Find(s => s.Name == name); }
		public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
		public EventData FindEvent(string name) { return Events.Find(e => e.Name == name); }
	}

	// A bone is the child transform named after it; its world scale is taken within the skeleton's object.
	public class Bone
	{
		internal readonly Transform transform;
		readonly Transform root;

		internal Bone(Transform transform, Transform root)
		{
			this.transform = transform;
			this.root = root;
		}

		public float WorldScaleX { get { return Scale(true); } }
		public float WorldScaleY { get { return Scale(false); } }

		float Scale(bool x)
		{
			float scale = 1f;
			for (var t = transform; t != null && t != root; t = t.parent)
				scale *= x ? t.localScale.x : t.localScale.y;
			return scale;
		}
	}

	public class Skeleton
	{
		public readonly SkeletonData Data;
		public Skin Skin;
		public float R = 1f, G = 1f, B = 1f, A = 1f;

		readonly Transform root;
		readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
		readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

		public Skeleton(SkeletonData data, Transform root)
		{
			Data = data;
			this.root = root;
			Skin = data.FindSkin("default");
		}

		public void SetSkin(string skinName)
		{
			var skin = Data.FindSkin(skinName);
			if (skin == null)
				throw new ArgumentException("Skin not found: " + skinName);
			Skin = skin;
		}

		public void SetAttachment(string slotName, string attachmentName)
		{
			attachments[slotName] = attachmentName;
		}

		// The bone's transform is found anywhere under the skeleton's object, else made as a child of it.
		public Bone FindBone(string boneName)
		{
			Bone bone;
			if (!bones.TryGetValue(boneName, out bone))
				bones[boneName] = bone = new Bone(Find(root, boneName) ?? NewChild(boneName), root);
			return bone;
		}

		// The pose lives in the bones' transforms, which the game moves itself: nothing to compute.
		public void SetToSetupPose() { }
		public void UpdateCache() { }
		public void UpdateWorldTransform() { }
		public void Update(float delta) { }

		Transform NewChild(string name)
		{
			var t = new GameObject(name).transform;
			t.SetParent(root);
			t.localPosition = Vector3.zero;
			return t;
		}

		static Transform Find(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				var child = parent.GetChild(i);
				if (child.name == name)
					return child;
				var found = Find(child, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
