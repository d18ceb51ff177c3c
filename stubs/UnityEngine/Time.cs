// Stand-in for UnityEngine (Unity is not here): Time, frames of 1/60 s of game time, no wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal const float frame = 1f / 60f;
		internal static double now, fixedNow;
		internal static float delta, fixedDelta = 0.02f;
		internal static bool inFixed;

		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float deltaTime { get { return inFixed ? fixedDelta : delta; } }
		public static float unscaledDeltaTime { get { return frame; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }

		internal static void Reset() { now = fixedNow = 0; delta = 0f; fixedDelta = 0.02f; inFixed = false; }
	}
}
