// Stand-in for the cloud-save service (no game services here): CloudSave, GameService.Result, PackageManager.
// Sign-in succeeds (env GAME_CLOUD=AccountError, NetworkError or VersionError makes it fail so, for a test of that branch); the cloud slot is the file "cloud.sav" in the data folder (Application.persistentDataPath):
// its first line the play time, the rest the data. A missing slot opens as Success with play time 0 and no data.
using System;
using System.IO;
using UnityEngine;

public static class CloudSave
{
	public static string LastMessage { get; }

	static string Slot { get { return Path.Combine(Application.persistentDataPath, "cloud.sav"); } }

	public static void Open(Action<GameService.Result, long, string> callback)
	{
		GameService.Result failure;
		if (Enum.TryParse(Environment.GetEnvironmentVariable("GAME_CLOUD"), out failure)) {
			callback(failure, 0, null);
			return;
		}
		if (!File.Exists(Slot)) {
			callback(GameService.Result.Success, 0, "");
			return;
		}
		var text = File.ReadAllText(Slot);
		var nl = text.IndexOf('\n');
		callback(GameService.Result.Success, long.Parse(text.Substring(0, nl)), text.Substring(nl + 1));
	}

	public static void Write(long playTime, string data, Action<GameService.Result> callback)
	{
		File.WriteAllText(Slot, playTime + "\n" + data);
		callback(GameService.Result.Success);
	}
}

public static class GameService
{
	public enum Result { Success, AccountError, NetworkError, VersionError }
}

public static class PackageManager
{
	public const string PackageName = "com.selvotro.game";
}
