using UnityEngine;

// The game's log: hands each line on to Unity's console.
public static class Log
{
	public static void Text(string text)
	{
		Debug.Log(text);
	}

	public static void Warning(string text)
	{
		Debug.LogWarning(text);
	}

	public static void Error(string text)
	{
		Debug.LogError(text);
	}
}
