// Stands in for the Unity player: loads the first scene, InitWindow, and runs frames of 1/30 s of
// game time as fast as it can, reading one command a line from standard input:
//   tap PATH | type PATH TEXT | wait SECONDS | screen | quit
// PATH names an object by its place in the tree, e.g. GameWindow/planetButton; tap takes the rest of
// the line as its PATH, which may hold spaces (@Exit App).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
	const float FrameTime = 1f / 30f;

	public static int Main (string[] args) {
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SpacePlayer");
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data") {
				data = args[i + 1];
			}
		}
		Directory.CreateDirectory(data);
		// Loads the scripts' assembly so the scene's window class can be found by name.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(InitWindow).TypeHandle);
		EngineHost.Reset(data);
		EngineHost.LoadScene("InitWindow");
		EngineHost.Run(0.5f, FrameTime);

		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0) {
				continue;
			}
			string[] parts = line.Split(new char[] { ' ' }, 3);
			try {
				switch (parts[0]) {
				case "tap":
					EngineHost.Tap(line.Substring(4));
					break;
				case "type":
					EngineHost.Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty);
					break;
				case "wait":
					EngineHost.Run(float.Parse(parts[1], CultureInfo.InvariantCulture), FrameTime);
					break;
				case "screen":
					Console.Write(EngineHost.Screen());
					break;
				case "quit":
					Application.Quit();
					return 0;
				default:
					Console.WriteLine("unknown command: " + parts[0]);
					break;
				}
			} catch (Exception e) {
				Console.WriteLine(e);
			}
			// The game's own quit button (Application.Quit) ends the player too.
			if (EngineHost.QuitRequested) {
				return 0;
			}
		}
		return 0;
	}
}
