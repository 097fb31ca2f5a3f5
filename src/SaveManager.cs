/*
 * Holds the preference key names used by the game and routes int, bool and string reads and writes
 * through MonoSingleton<ZDatabase>.instance. Setters pass the key and value straight to WriteEnc.
 * Getters call the matching read and return the caller's default whenever that read throws, so a
 * failed read never reaches the caller as an exception. GetPrefString also falls back to the
 * default on a null or empty result, because its read call takes no default.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour {


	public const string PREF_KEY_INT_NEXT_STAGE = "pref_key_next_stage";
	public const string PREF_KEY_INT_COIN 		= "pref_key_coin";
	public const string PREF_KEY_INT_LAST_STAGE = "pref_key_last_stage";
	public const string PREF_KEY_INT_LAST_STYLE = "pref_key_last_style";
	public const string PREF_KEY_BOOL_HELP 		= "pref_help";
	public const string PREF_KEY_BOOL_HELP_COIN = "pref_help_coin";
	public const string PREF_KEY_BOOL_BGM 		= "pref_key_bgm";
	public const string PREF_KEY_BOOL_SE	 	= "pref_key_se";
	public const string PREF_KEY_BOOL_REMOVE_AD = "pref_key_remove_ad";

	public const string PREF_KEY_BOOL_STYLE_01 = "pref_key_style_01";
	public const string PREF_KEY_BOOL_STYLE_02 = "pref_key_style_02";
	public const string PREF_KEY_BOOL_STYLE_03 = "pref_key_style_03";
	public const string PREF_KEY_BOOL_STYLE_04 = "pref_key_style_04";


	public const string PREF_KEY_INT_HIGH_SCORE_01 	= "pref_key_high_score_01";
	public const string PREF_KEY_INT_HIGH_SCORE_02	= "pref_key_high_score_02";
	public const string PREF_KEY_INT_HIGH_SCORE_03 	= "pref_key_high_score_03";
	public const string PREF_KEY_INT_HIGH_SCORE_04 	= "pref_key_high_score_04";


	/// <summary>
	/// Thirty keys indexed from zero, so the key for item n sits at index n-1.
	/// </summary>
	public static string[] PREF_KEY_ACV_ITEMS = new string[] {
		"pref_acv_1",  "pref_acv_2",   "pref_acv_3" , "pref_acv_4" , "pref_acv_5",
		"pref_acv_6",  "pref_acv_7" , "pref_acv_8" , "pref_acv_9" , "pref_acv_10",
		"pref_acv_11", "pref_acv_12", "pref_acv_13" , "pref_acv_14" , "pref_acv_15" ,
		"pref_acv_16", "pref_acv_17"  , "pref_acv_18" , "pref_acv_19" , "pref_acv_20" ,
		"pref_acv_21", "pref_acv_22" , "pref_acv_23" , "pref_acv_24" , "pref_acv_25" ,
		"pref_acv_26", "pref_acv_27"  , "pref_acv_28" , "pref_acv_29" , "pref_acv_30" };


	/// <summary>
	/// Fourteen keys, pref_history_1 through pref_history_14, indexed from zero.
	/// </summary>
	public static string[] PREF_KEY_HISTORY_ITEMS = new string[] {
		"pref_history_1",  "pref_history_2",  "pref_history_3" , "pref_history_4" , "pref_history_5", "pref_history_6",
		"pref_history_7",  "pref_history_8",  "pref_history_9" , "pref_history_10",  "pref_history_11", "pref_history_12",
		"pref_history_13", "pref_history_14"};



	/// <summary>
	/// No local cache is kept here, so each getter reads back from the database.
	/// </summary>
	public static void SetPrefInt(string key, int val)
	{
		MonoSingleton<ZDatabase>.instance.WriteEnc(key, val);
	}
	
	public static int GetPrefInt(string key, int defaultValue)
	{
		// Any exception from the read, not only a missing key, yields defaultValue.
		try {
			return MonoSingleton<ZDatabase>.instance.ReadEncInt(key, defaultValue);
		} catch  {
			return defaultValue;
		}
	}
	
	public static void SetPrefBool(string key, bool val)
	{
		MonoSingleton<ZDatabase>.instance.WriteEnc(key, val);
	}
	
	public static bool GetPrefBool(string key, bool defaultValue)
	{
		try {
			return MonoSingleton<ZDatabase>.instance.ReadEncBool(key, defaultValue);
		} catch {
			return defaultValue;
		}
	}

	public static void setPrefString(string key, string val)
	{
		MonoSingleton<ZDatabase>.instance.WriteEnc(key, val);
	}
	
	public static string GetPrefString(string key, string defaultValue)
	{
		try
		{
			string str = MonoSingleton<ZDatabase>.instance.ReadEncString(key);
			// An empty stored string is treated the same as an absent one, so an empty string can
			// never be read back as a real value.
			if (string.IsNullOrEmpty(str)) {
				return defaultValue;
			}
			return str;
		}
		catch  {
			return defaultValue;
		}
	}

}
