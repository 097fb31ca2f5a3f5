using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// A run of the example with its own prefs file and a fixed seed; commands as typed.
public sealed class Session : IDisposable
{
	public readonly string Prefs = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N") + ".json");
	public Shell Shell;
	readonly RuntimePlatform mPlatform;

	public Session (RuntimePlatform platform = RuntimePlatform.Android, int width = 960, int height = 640)
	{
		mPlatform = platform;
		Shell = new Shell (Prefs, platform, width, height, 7);
		Run ("wait 1");
	}

	// Starts the program again on the same prefs file.
	public void Restart ()
	{
		Shell = new Shell (Prefs, mPlatform, 960, 640, 7);
		Run ("wait 1");
	}

	// Saves through the game's SaveManager, then restarts so the menu reads them.
	public void Saved (Action save)
	{
		save ();
		Restart ();
	}

	public string Run (params string[] lines)
	{
		string output = "";
		foreach (string line in lines) {
			output += Shell.Run (line);
		}
		Assert.Empty (Host.errors);
		return output;
	}

	public string Show ()
	{
		return Run ("show");
	}

	// From the menu into play (help already seen), after the countdown.
	public void Play ()
	{
		SaveManager.SetPrefBool ("pref_help", true);
		Run ("click Button Start", "wait 6");
		Assert.Equal (GameController.GAME_STATE.PLAYING, Game.getGameState ());
	}

	public static GameController Game {
		get { return GameObject.FindWithTag ("GameController").GetComponent<GameController> (); }
	}

	public static T Find<T> () where T : Component
	{
		return (T)GameObject.FindObjectOfType (typeof(T));
	}

	public void Dispose ()
	{
		File.Delete (Prefs);
	}
}
