// Plays the game as a player does: the start program in a process of its own (the game keeps static state),
// with a data folder of the test's own, typed commands in, the printed screens out.
using System;
using System.Diagnostics;
using System.IO;

public abstract class PlayTest
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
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
}
