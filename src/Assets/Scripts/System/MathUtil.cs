using System.Collections.Generic;
using UnityEngine;

// Random helpers on Unity's Random.
public static class MathUtil
{
	public static float random(float min, float max)
	{
		return Random.Range(min, max);
	}

	// max inclusive
	public static int random(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	// true with the given chance in percent
	public static bool Chance(float percent)
	{
		return random(0f, 100f) < percent;
	}

	// an index picked by weight: Chance(80, 20) gives 0 or 1
	public static int Chance(params float[] weights)
	{
		return Chance(new List<float>(weights));
	}

	public static int Chance(List<float> weights)
	{
		float sum = 0f;
		foreach (var weight in weights)
			sum += weight;

		float roll = random(0f, sum);
		for (int i = 0; i < weights.Count; i++)
		{
			if (roll < weights[i])
				return i;
			roll -= weights[i];
		}
		return weights.Count - 1;
	}
}
