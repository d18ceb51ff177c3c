// Stand-in for UnityEngine (Unity is not here): Screen, a fixed 1280 x 720 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public const int width = 1280, height = 720;
	}
}
