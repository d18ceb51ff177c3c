using System;

// The start program: the Unity player's part.
public static class Program
{
	public static void Main(string[] args)
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit")
				break;
			if (line == "screen")
				Console.WriteLine("(Title is empty)");
		}
	}
}
