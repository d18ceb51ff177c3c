using System;

// The start program: the Unity player's part. Builds the first scene, then runs typed commands from standard input until quit.
public static class Program
{
	public static void Main(string[] args)
	{
		Game.Start();
		string line;
		while (!Game.Quit && (line = Console.ReadLine()) != null)
		{
			var output = Game.Run(line);
			if (output != null) Console.WriteLine(output);
		}
	}
}
