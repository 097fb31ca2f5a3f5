// Stand-in for the NGUI kit: localization from Resources/English.txt (lines "KEY = text") and UILocalize.
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	static Localization mInstance;

	Dictionary<string, string> mDictionary;

	public static Localization instance {
		get { return mInstance ?? (mInstance = new Localization ()); }
	}

	// 見つからないキーはそのまま返す
	public string Get (string key)
	{
		if (mDictionary == null) {
			mDictionary = new Dictionary<string, string> ();
			TextAsset asset = Resources.Load ("English") as TextAsset;
			if (asset != null) {
				foreach (string line in asset.text.Split ('\n')) {
					int eq = line.IndexOf ('=');
					if (eq > 0) {
						mDictionary [line.Substring (0, eq).Trim ()] = line.Substring (eq + 1).Trim ();
					}
				}
			}
		}
		string value;
		return key != null && mDictionary.TryGetValue (key, out value) ? value : key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	/// <summary>
	/// In this stub, text is set only when Localize is called, whereas NGUI's UILocalize applies it
	/// by itself when it starts.
	/// </summary>
	public void Localize ()
	{
		UILabel label = GetComponent<UILabel> ();
		if (label != null) {
			label.text = Localization.instance.Get (key);
		}
	}
}
