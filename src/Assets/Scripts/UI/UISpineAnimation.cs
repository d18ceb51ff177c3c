/*
 * Points this SkeletonAnimation at a new data asset and skin, rebuilds it, and loops "Idle" if
 * that animation exists. The skin "default" is stored as a null initial skin.
 */
using UnityEngine;

public class UISpineAnimation : SkeletonAnimation
{
	public void set(SkeletonDataAsset data)
	{
		set(data, "default");
	}

	public void set(SkeletonDataAsset data, string skin)
	{
		skeletonDataAsset = data;
		skeletonDataAsset.Reset();

		if (skin.Equals("default") == false)
        {
			initialSkinName = skin;
		}
		else
		{
			initialSkinName = null;
		}

		Reset();

		if (this.HasAnimation("Idle"))
		{
			this.Play("Idle", true, true);
		}
	}
}
