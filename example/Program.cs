// Stands in for the Unity player's start: reads the settings, loads MainMenu and runs the typed commands.
using System;
using UnityEngine;

public static class Program
{
	// 引数 (--prefs FILE など)、なければ既定値
	static string Setting (string[] args, string option, string fallback)
	{
		int i = Array.IndexOf (args, option);
		return i >= 0 && i + 1 < args.Length ? args [i + 1] : fallback;
	}

	public static int Main (string[] args)
	{
		string prefs = Setting (args, "--prefs", "prefs.json");
		string platform = Setting (args, "--platform", "Android");
		string[] screen = Setting (args, "--screen", "960x640").Split ('x');
		string seed = Setting (args, "--seed", "1");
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
