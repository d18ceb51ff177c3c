// Stand-in for UnityEngine (Unity is not here): Random, seeded so that a run is the same every time (reseeded on Engine.Reset).
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random rng = new System.Random(1);

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static void InitState(int seed) { rng = new System.Random(seed); }
	}
}
