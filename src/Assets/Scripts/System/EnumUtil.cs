using System;

// Runs an action for every value of an enum.
public static class EnumUtil
{
	public static void Loop<T>(Action<T> action)
	{
		foreach (T value in Enum.GetValues(typeof(T)))
			action(value);
	}
}
