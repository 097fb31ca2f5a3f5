// Stand-in for the Unity engine: the player's side (scene list, frame steps, input feed, settings) and Input, PlayerPrefs, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Host
	{
		// 1 フレームの長さ（秒）
		public const float FRAME = 1f / 30f;

		public static readonly List<string> errors = new List<string> ();
		public static readonly List<string> sounds = new List<string> ();

		public static void RegisterScene (string name, Action build)
		{
			Engine.sScenes [name] = build;
		}

		public static void RegisterResource (string path, Func<Object> make)
		{
			Resources.sMakers [path] = make;
			Resources.sLoaded.Remove (path);
		}

		public static RuntimePlatform platform {
			get { return Application.platform; }
			set { Application.platform = value; }
		}

		// 全オブジェクトを破棄し、時間・入力・保存先を初期化する
		public static void Reset (string prefsFile)
		{
			Engine.Reset ();
			IABAndroid.Reset ();
			Resources.sLoaded.Clear ();
			PlayerPrefs.Open (prefsFile);
			errors.Clear ();
			sounds.Clear ();
		}

		public static void LoadLevel (string name)
		{
			Engine.Load (name, false);
		}

		public static void Step ()
		{
			Engine.Frame (FRAME);
		}

		public static void Run (float seconds)
		{
			int frames = (int)Math.Ceiling (seconds / FRAME - 1e-4);
			for (int i = 0; i < frames; i++) {
				Step ();
			}
		}

		// OnApplicationPause などを全オブジェクトへ
		public static void SendToAll (string message, object value)
		{
			foreach (GameObject go in Engine.Objects ()) {
				if (!go.mDestroyed) {
					Engine.Send (go, message, value, true, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public static void SetKey (KeyCode key, bool down)
		{
			if (down) {
				Input.sKeys.Add (key);
			} else {
				Input.sKeys.Remove (key);
			}
		}

		public static void SetTouch (bool down, Vector3 position)
		{
			Input.sMouse = down;
			Input.mousePosition = position;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode> ();
		static HashSet<KeyCode> sFrameKeys = new HashSet<KeyCode> ();
		static HashSet<KeyCode> sLastKeys = new HashSet<KeyCode> ();
		internal static bool sMouse;
		static bool sFrameMouse;
		static bool sLastMouse;

		public static Vector3 mousePosition { get; internal set; }

		internal static void Reset ()
		{
			sKeys.Clear ();
			sFrameKeys.Clear ();
			sLastKeys.Clear ();
			sMouse = sFrameMouse = sLastMouse = false;
			mousePosition = Vector3.zero;
		}

		internal static void BeginFrame ()
		{
			sFrameKeys = new HashSet<KeyCode> (sKeys);
			sFrameMouse = sMouse;
		}

		internal static void EndFrame ()
		{
			sLastKeys = sFrameKeys;
			sLastMouse = sFrameMouse;
		}

		// "space", "up", "escape" などの名前、または KeyCode の名前
		public static KeyCode KeyFromName (string name)
		{
			switch (name.ToLowerInvariant ()) {
			case "space":
				return KeyCode.Space;
			case "up":
				return KeyCode.UpArrow;
			case "down":
				return KeyCode.DownArrow;
			case "left":
				return KeyCode.LeftArrow;
			case "right":
				return KeyCode.RightArrow;
			}
			return Enum.TryParse (name, true, out KeyCode key) ? key : KeyCode.None;
		}

		public static bool GetKey (KeyCode key) { return sFrameKeys.Contains (key); }
		/// <summary>
		/// A name that matches no key becomes KeyCode.None and reads false in this stub, unlike
		/// Unity, which throws an ArgumentException for an unknown key name.
		/// </summary>
		public static bool GetKey (string name) { return GetKey (KeyFromName (name)); }
		public static bool GetKeyUp (KeyCode key) { return !sFrameKeys.Contains (key) && sLastKeys.Contains (key); }

		// 矢印キーから -1, 0, 1
		public static float GetAxis (string axisName)
		{
			switch (axisName) {
			case "Horizontal":
				return (GetKey (KeyCode.RightArrow) ? 1f : 0f) - (GetKey (KeyCode.LeftArrow) ? 1f : 0f);
			case "Vertical":
				return (GetKey (KeyCode.UpArrow) ? 1f : 0f) - (GetKey (KeyCode.DownArrow) ? 1f : 0f);
			}
			// An axis name other than Horizontal or Vertical gives 0 in this stub, unlike Unity,
			// which throws an ArgumentException for an axis that is not set up. The two known axes
			// also jump straight between -1, 0 and 1, with none of Unity's keyboard smoothing.
			return 0f;
		}

		// ボタン 0 はタッチ
		public static bool GetMouseButton (int button) { return button == 0 && sFrameMouse; }
		/// <summary>
		/// Only button 0 is ever reported, as the touch state; other button numbers always read
		/// false here, unlike Unity, which also reports the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown (int button) { return button == 0 && sFrameMouse && !sLastMouse; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && !sFrameMouse && sLastMouse; }
	}

	// ファイルに保存する（ホストが場所を決める）
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues = new Dictionary<string, string> ();
		static string sFile;

		internal static void Open (string file)
		{
			sFile = file;
			sValues = new Dictionary<string, string> ();
			if (file != null && File.Exists (file)) {
				sValues = JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file));
			}
		}

		public static bool HasKey (string key) { return sValues.ContainsKey (key); }
		public static void SetString (string key, string value) { sValues [key] = "s:" + value; }

		public static string GetString (string key, string defaultValue = "")
		{
			return sValues.TryGetValue (key, out string v) && v.StartsWith ("s:") ? v.Substring (2) : defaultValue;
		}

		public static void Save ()
		{
			if (sFile != null) {
				File.WriteAllText (sFile, JsonSerializer.Serialize (sValues));
			}
		}
	}

	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> sMakers = new Dictionary<string, Func<Object>> ();
		internal static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object> ();

		// ホストが登録したもの、なければ Resources/<path>.txt
		public static Object Load (string path)
		{
			if (sLoaded.TryGetValue (path, out Object loaded) && loaded != null) {
				return loaded;
			}
			Object made = null;
			if (sMakers.TryGetValue (path, out Func<Object> make)) {
				Engine.sAsset++;
				try {
					made = make ();
				} finally {
					Engine.sAsset--;
				}
			} else {
				// Without a registered maker, only a .txt file under Resources beside the program
				// is found, and only as a TextAsset. Unity's Resources.Load can return any asset
				// type from the Resources folders.
				string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
				if (File.Exists (file)) {
					made = new TextAsset { name = Path.GetFileName (path), text = File.ReadAllText (file) };
				}
			}
			sLoaded [path] = made;
			return made;
		}

		public static Object Load (string path, Type systemTypeInstance)
		{
			Object o = Load (path);
			return systemTypeInstance.IsInstanceOfType (o) ? o : null;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads assets that are no longer
		/// referenced.
		/// </summary>
		public static void UnloadUnusedAssets ()
		{
		}
	}
}
