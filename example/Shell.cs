// Stands in for the Unity player: starts the game, turns typed commands into input and frames, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Each instance resets Host and then builds MainMenu, so every command it runs acts on that one
/// shared Host state.
/// </summary>
public class Shell
{
	/// <summary>
	/// Lets IsButton find OnClick or OnPress methods whether they are public or private.
	/// </summary>
	const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public Shell (string prefsFile, RuntimePlatform platform, int width, int height, int seed)
	{
		// Host is reset from the prefs file first; platform, screen size and random seed are then
		// set before any scene is built.
		Host.Reset (prefsFile);
		Host.platform = platform;
		Screen.width = width;
		Screen.height = height;
		UnityEngine.Random.seed = seed;
		// Registering comes before LoadLevel, because loading looks builders up by name; one Step
		// follows the load.
		Scenes.Register ();
		Host.LoadLevel ("MainMenu");
		Host.Step ();
	}

	// 一行のコマンドを実行し、表示する文を返す
	public string Run (string line)
	{
		line = line.Trim ();
		// Blank lines and lines starting with "#" do nothing and print nothing.
		if (line.Length == 0 || line.StartsWith ("#")) {
			return "";
		}
		// The command is the text before the first space and the rest is the trimmed argument:
		// "wait 1.5" gives "wait" and "1.5".
		int sp = line.IndexOf (' ');
		string cmd = sp < 0 ? line : line.Substring (0, sp);
		string arg = sp < 0 ? "" : line.Substring (sp + 1).Trim ();
		switch (cmd) {
		case "show":
			return Show ();
		case "wait":
			float seconds;
			// The invariant culture makes "1.5" parse the same whatever the system locale is.
			if (!float.TryParse (arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				return "wait takes seconds\n";
			}
			Host.Run (seconds);
			return "";
		case "click":
		case "press":
		case "release":
			// Only a visible object whose name matches exactly and which has OnClick or OnPress is
			// used.
			GameObject button = FindButton (arg);
			if (button == null) {
				return "no button: " + arg + "\n";
			}
			if (cmd == "click") {
				button.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
			} else {
				// "press" sends OnPress(true) and "release" sends OnPress(false).
				button.SendMessage ("OnPress", cmd == "press", SendMessageOptions.DontRequireReceiver);
			}
			Host.Step ();
			return "";
		case "key":
		case "hold":
		case "let":
			KeyCode key = Input.KeyFromName (arg);
			if (key == KeyCode.None) {
				return "no key: " + arg + "\n";
			}
			// "key" presses and releases across two steps, "hold" only presses, and "let" only
			// releases.
			Host.SetKey (key, cmd != "let");
			Host.Step ();
			if (cmd == "key") {
				Host.SetKey (key, false);
				Host.Step ();
			}
			return "";
		case "touch":
		case "drag":
			// "touch" and "drag" behave the same: the touch is set down at X Y for one step.
			string[] xy = arg.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			if (xy.Length != 2 || !float.TryParse (xy [0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse (xy [1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
				return cmd + " takes X Y\n";
			}
			Host.SetTouch (true, new Vector3 (x, y, 0));
			Host.Step ();
			return "";
		case "lift":
			// Lifting keeps the last pointer position and only clears the touch.
			Host.SetTouch (false, Input.mousePosition);
			Host.Step ();
			return "";
		case "background":
		case "foreground":
			// "background" sends pause true and focus false; "foreground" sends the reverse.
			Host.SendToAll ("OnApplicationPause", cmd == "background");
			Host.SendToAll ("OnApplicationFocus", cmd == "foreground");
			Host.Step ();
			return "";
		}
		return "unknown command: " + cmd + "\n";
	}

	// 画面内に見えているか（画面外へ動いたもの、縮んで消えたものは見えない）
	static bool Visible (GameObject go)
	{
		Vector3 p = go.transform.position;
		// The limit is 3000 * 2 / 3 = 2000 in world position, and a zero x scale counts as hidden.
		return go.activeInHierarchy && Math.Abs (p.x) < Scenes.OFF * 2 / 3 && Math.Abs (p.y) < Scenes.OFF * 2 / 3
			&& go.transform.lossyScale.x != 0f;
	}

	static bool IsButton (GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour> ()) {
			// Any component on the object that has either method makes it a button, so a fire
			// button without UIButtonMessage can still count.
			if (mb.GetType ().GetMethod ("OnClick", ANY) != null || mb.GetType ().GetMethod ("OnPress", ANY) != null) {
				return true;
			}
		}
		return false;
	}

	static GameObject FindButton (string name)
	{
		// The first match found is used, so when names repeat, whichever object comes first in
		// FindObjectsOfType wins.
		foreach (MonoBehaviour mb in GameObject.FindObjectsOfType (typeof(MonoBehaviour))) {
			GameObject go = mb.gameObject;
			if (go.name == name && Visible (go) && IsButton (go)) {
				return go;
			}
		}
		return null;
	}

	static string Playing (Animation anim)
	{
		List<string> names = new List<string> ();
		if (anim != null) {
			foreach (AnimationState state in anim) {
				if (state.enabled) {
					names.Add (state.name);
				}
			}
		}
		// Lists every enabled animation state, or "nothing" when there is no Animation or none is
		// enabled.
		return names.Count == 0 ? "nothing" : string.Join (", ", names);
	}

	public string Show ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.AppendFormat (CultureInfo.InvariantCulture, "scene: {0}  time: {1:F1}\n", Application.loadedLevelName, Time.realtimeSinceStartup);
		foreach (UIWidget w in GameObject.FindObjectsOfType (typeof(UIWidget))) {
			// Buttons are left out here and listed apart below, and fully transparent widgets are
			// skipped.
			if (!Visible (w.gameObject) || IsButton (w.gameObject) || w.color.a <= 0f) {
				continue;
			}
			if (w is UILabel label) {
				sb.Append ("label ").Append (w.name).Append (": ").Append (label.text).Append ('\n');
			} else if (w is UISprite sprite) {
				sb.Append ("sprite ").Append (w.name).Append (": ").Append (sprite.spriteName).Append ('\n');
			}
		}
		List<string> buttons = new List<string> ();
		foreach (MonoBehaviour mb in GameObject.FindObjectsOfType (typeof(MonoBehaviour))) {
			// An object with several behaviours appears once, and names are deduplicated across
			// objects as well.
			if (Visible (mb.gameObject) && IsButton (mb.gameObject) && !buttons.Contains (mb.name)) {
				buttons.Add (mb.name);
			}
		}
		sb.Append ("buttons: ").Append (string.Join (" | ", buttons)).Append ('\n');
		GameObject player = GameObject.FindWithTag ("Player");
		if (player != null) {
			sb.AppendFormat (CultureInfo.InvariantCulture, "player: {0} facing {1:F0} playing {2}\n", player.transform.position,
				player.transform.eulerAngles.y, Playing (player.GetComponent<Animation> ()));
		}
		GameObject camera = GameObject.Find ("Main Camera");
		if (camera != null) {
			sb.Append ("camera: ").Append (camera.transform.position).Append ('\n');
		}
		Enemy[] enemies = (Enemy[])Array.ConvertAll (GameObject.FindObjectsOfType (typeof(Enemy)), o => (Enemy)o);
		if (enemies.Length > 0) {
			// An enemy counts as walking only when it is neither in the air nor dead.
			int landed = Array.FindAll (enemies, e => !e.isAir () && !e.isDead ()).Length;
			sb.AppendFormat ("enemies: {0} ({1} walking)\n", enemies.Length, landed);
		}
		List<string> music = new List<string> ();
		foreach (AudioSource source in GameObject.FindObjectsOfType (typeof(AudioSource))) {
			// Music means looping sources that are playing; a volume of zero or less is shown as
			// muted.
			if (source.isPlaying && source.loop && source.clip != null) {
				music.Add (source.volume > 0f ? source.clip.name : source.clip.name + " (muted)");
			}
		}
		sb.Append ("music: ").Append (music.Count == 0 ? "none" : string.Join (", ", music)).Append ('\n');
		sb.Append ("sounds: ").Append (string.Join (", ", Host.sounds)).Append ('\n');
		// Sounds are cleared after printing, so each show lists only what played since the
		// previous one.
		Host.sounds.Clear ();
		return sb.ToString ();
	}
}
