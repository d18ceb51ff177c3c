// Stand-in for UnityEngine (Unity is not here): Application (scenes loaded from those the start program registered, Quit, data folder), AudioListener, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static bool quitting;
		// stand-in only: the URLs OpenURL was given, latest last
		public static readonly List<string> OpenedURLs = new List<string>();

		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath
		{
			get
			{
				var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void Quit() { quitting = true; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			var op = new AsyncOperation();
			op.onDone = () => { if (Engine.HasScene(levelName)) Engine.LoadScene(levelName); else Debug.LogError("Scene '" + levelName + "' is not registered"); };
			Engine.loading.Add(op);
			return op;
		}

		internal static void Reset() { quitting = false; targetFrameRate = 0; OpenedURLs.Clear(); AudioListener.volume = 1f; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
