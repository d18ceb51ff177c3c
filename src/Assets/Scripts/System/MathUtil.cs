using System.Collections.Generic;

// Random helpers; a fixed seed keeps a run the same every time.
public static class MathUtil
{
	static System.Random _random = new System.Random(1);

	public static float random(float min, float max)
	{
		return min + (float)_random.NextDouble() * (max - min);
	}

	// max inclusive
	public static int random(int min, int max)
	{
		return _random.Next(min, max + 1);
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
