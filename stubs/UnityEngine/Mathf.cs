// Stand-in for UnityEngine (Unity is not here): Mathf.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		// a critically damped spring toward target, solved exactly over one frame
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float w = 2f / Max(0.0001f, smoothTime), t = Time.deltaTime, c = current - target, k = (float)Math.Exp(-w * t);
			float b = currentVelocity + w * c;
			currentVelocity = (currentVelocity - w * b * t) * k;
			return target + (c + b * t) * k;
		}
	}
}
