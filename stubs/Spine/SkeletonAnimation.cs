// Stand-in for spine-unity (not here): SkeletonRenderer and SkeletonAnimation. The skeleton is built from the data asset on Awake
// (or first use); the animation state advances in Update by Time.deltaTime x timeScale.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		[NonSerialized] public Skeleton skeleton;

		public event Action<global::SkeletonRenderer> OnReset;

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return skeleton;
			}
		}

		public virtual void Awake()
		{
			Initialize(false);
		}

		public virtual void Reset()
		{
			Initialize(true);
		}

		public virtual void Initialize(bool overwrite)
		{
			if (skeleton != null && !overwrite || skeletonDataAsset == null)
				return;
			skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(), transform);
			if (!string.IsNullOrEmpty(initialSkinName))
				skeleton.SetSkin(initialSkinName);
			OnInitialize();
			if (OnReset != null)
				OnReset(this as global::SkeletonRenderer);
		}

		protected virtual void OnInitialize() { }

		// Drawing: nothing is drawn here.
		public virtual void LateUpdate() { }
	}

	public class SkeletonAnimation : global::SkeletonRenderer
	{
		[NonSerialized] public AnimationState state;
		public float timeScale = 1f;
		public int localOrderIndex;

		public CallBack CallBack { get { return state.CallBack; } }

		public string AnimationName
		{
			get
			{
				var entry = state == null ? null : state.GetCurrent(0);
				return entry == null ? null : entry.Animation.Name;
			}
		}

		protected override void OnInitialize()
		{
			state = new AnimationState(skeleton.Data);
		}

		public virtual void Update()
		{
			if (state != null)
				state.Update(Time.deltaTime * timeScale);
		}
	}
}
