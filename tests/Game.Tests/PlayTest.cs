// Plays the game as a player does: the start program in a process of its own (the game keeps static state),
// with the test's data folder, typed commands in, the printed screens out.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

public abstract class PlayTest : GameTest
{
	// the very first character, a Human Gunner: it goes to level "1"
	protected static readonly string[] NewGunner = { "wait 3", "tap Create", "tap Human/Button", "tap Gunner/Button", "wait 1" };
	// from the room to level 1, with joystick A
	protected static readonly string[] RoomToLevel1 = { "tap Room/Dungeon", "wait 1", "tap Map/1", "wait 1", "tap UIChooseJoystick/A" };

	protected string Errors;

	protected string Play(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["GAME_DATA_DIR"] = DataDir;
		using (var process = Process.Start(start))
		{
			var output = process.StandardOutput.ReadToEndAsync();
			var errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			process.StandardInput.Close();
			process.WaitForExit(300000);
			Errors = errors.Result;
			return output.Result;
		}
	}

	// the screens printed, each from its "==" line
	protected static string[] Screens(string output) { return output.Split("== Title").Skip(1).ToArray(); }
}
