using System;
using UnityEngine;

// The start: loads PlayerPrefs, builds the scene, then runs the commands read from standard input
// (one a line) until "quit" or the end of input, printing what they and the game log.
public static class Program
{
	public static void Main()
	{
		string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS");
		PlayerPrefs.Load(string.IsNullOrEmpty(prefs) ? "playerprefs.json" : prefs);
		Scene.Build();

		string line;
		while (!Commands.HasQuit && (line = Console.ReadLine()) != null)
		{
			string output = Commands.Run(line);
			if (output != null)
			{
				Console.WriteLine(output);
			}
		}

		if (!Commands.HasQuit)
		{
			Commands.Run("quit");
		}
	}
}
