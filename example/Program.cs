// Starts the game as Unity would on a phone, then reads the player's commands, one a line, from
// standard input. Settings: GAME_SERVER_URL (the game server, by default the stand-in served on
// this machine) and GAME_DATA_DIR (the data folder).
using System;
using UnityEngine;

public static class Program
{
	public const string DEFAULT_SERVER_URL = "http://127.0.0.1:8000/";

	public static void Main()
	{
		ServerSettings.DOMAIN = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? DEFAULT_SERVER_URL;
		GameScene.Launch();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			var output = Player.Run(line);
			if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
		}
		// The player leaves the app when the commands end.
		if (!Engine.quitRequested) Application.Quit();
	}
}
