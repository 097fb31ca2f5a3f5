// Stands in for the Unity player's start: reads the settings, loads MainMenu and runs the typed commands.
using System;
using UnityEngine;

public static class Program
{
	// 引数 (--prefs FILE など) が環境変数より優先
	static string Setting (string[] args, string option, string variable, string fallback)
	{
		int i = Array.IndexOf (args, option);
		if (i >= 0 && i + 1 < args.Length) {
			return args [i + 1];
		}
		return Environment.GetEnvironmentVariable (variable) ?? fallback;
	}

	public static int Main (string[] args)
	{
		string prefs = Setting (args, "--prefs", "GAME_PREFS", "prefs.json");
		string platform = Setting (args, "--platform", "GAME_PLATFORM", "Android");
		string[] screen = Setting (args, "--screen", "GAME_SCREEN", "960x640").Split ('x');
		string seed = Setting (args, "--seed", "GAME_SEED", "1");
		RuntimePlatform rp;
		if (!Enum.TryParse (platform, true, out rp) || screen.Length != 2) {
			Console.Error.WriteLine ("usage: [--prefs FILE] [--platform Android|IPhonePlayer|...] [--screen WxH] [--seed N]");
			return 2;
		}
		Shell shell = new Shell (prefs, rp, int.Parse (screen [0]), int.Parse (screen [1]), int.Parse (seed));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Console.Write (shell.Run (line));
		}
		return 0;
	}
}
