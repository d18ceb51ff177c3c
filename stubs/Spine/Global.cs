// Stand-in for spine-unity (not here): the same types in the global namespace, since the game's files use them with and without
// `using Spine.Unity` (a global type wins over a using), and the Skeleton.SetColor extension.
using UnityEngine;

public class SkeletonRenderer : Spine.Unity.SkeletonRenderer { }
public class SkeletonAnimation : Spine.Unity.SkeletonAnimation { }
public class SkeletonDataAsset : Spine.Unity.SkeletonDataAsset { }
public class SkeletonUtilityBone : Spine.Unity.SkeletonUtilityBone { }
public class BoneFollower : Spine.Unity.BoneFollower { }
public class BoundingBoxFollower : Spine.Unity.BoundingBoxFollower { }

public static class SkeletonExtensions
{
	public static void SetColor(this Spine.Skeleton skeleton, Color color)
	{
		skeleton.R = color.r;
		skeleton.G = color.g;
		skeleton.B = color.b;
		skeleton.A = color.a;
	}
}
