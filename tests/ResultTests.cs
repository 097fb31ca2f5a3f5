/*
 * Tests the result scene, the saved history and achievements, the leaderboard printout, the saved
 * prefs and screen fitting, driving the game through a Session. PlayToEnd plays the saved stage
 * from the menu to its end, and ToResult waits for the Result scene. Value reads the
 * ResultGameValue found by its tag, whose getters give the finished game's kills, score and clear.
 * The rule tests skip real play: InGame starts a game, SetGameValue is called on it with chosen
 * numbers, and the history and achievement prefs are read back by index through HISTORY and ACV.
 * Printed captures what the leaderboard writes to the console, and Leaderboard parses it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class ResultTests
{
	const GameController.GAME_STATE PLAYING = GameController.GAME_STATE.PLAYING;
	/// <summary>
	/// Entries are read by position, such as HISTORY [5] or ACV [4], so the tests depend on the
	/// order of these key arrays.
	/// </summary>
	static readonly string[] HISTORY = SaveManager.PREF_KEY_HISTORY_ITEMS;
	static readonly string[] ACV = SaveManager.PREF_KEY_ACV_ITEMS;

	// Plays the saved stage from the menu until the game ends: walking and firing in turns outlives
	// stage 1's 60 s (a clear), standing still lets the zombies end it (game over). coins are
	// dropped at the player's feet first.
	static void PlayToEnd (Session s, bool clear, int coins = 0)
	{
		// Marks the coin help as seen, so dropped coins do not bring up that screen.
		SaveManager.SetPrefBool ("pref_help_coin", true);
		s.Play ();
		// Each coin is dropped at the player's position, followed by half a second of play in
		// which it can be picked up.
		for (int c = 0; c < coins; c++) {
			Session.Find<CoinGenerator> ().drop (GameObject.FindWithTag ("Player").transform.position, Quaternion.identity);
			s.Run ("wait 0.5");
		}
		// One Run per turn, with a budget of 900 turns, about 90 s of 0.1 s waits. When clearing,
		// turns 0 to 29 of each 50 hold down and turns 30 to 49 hold space. Each cycle is then 29
		// waits (2.9 s) of moving and 19 waits (1.9 s) of firing; otherwise every turn is a wait.
		for (int i = 0; Session.Game.getGameState () == PLAYING; i++) {
			Assert.True (i < 900);
			if (clear && i % 50 == 0) {
				s.Run ("let space", "hold down");
			} else if (clear && i % 50 == 30) {
				s.Run ("let down", "hold space");
			} else {
				s.Run ("wait 0.1");
			}
		}
		// Releases both keys, whichever phase the game ended in.
		s.Run ("let down", "let space");
	}

	// Waits for the fade into the result scene; returns its first screen.
	static string ToResult (Session s)
	{
		// At most 300 checks with 0.1 s waits, 30 s of game time, for the fade to reach Result.
		for (int i = 0; Application.loadedLevelName != "Result"; i++) {
			Assert.True (i < 300);
			s.Run ("wait 0.1");
		}
		return s.Show ();
	}

	static ResultGameValue Value {
		get { return GameObject.FindWithTag ("ResultGameValue").GetComponent<ResultGameValue> (); }
	}

	// What the action prints on standard output.
	static string Printed (Action action)
	{
		// Console.Out is swapped for a StringWriter and put back in finally, so the console is
		// restored even if the action throws. The captured text is then lost along with the
		// exception.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter ();
		Console.SetOut (w);
		try {
			action ();
		} finally {
			Console.SetOut (old);
		}
		return w.ToString ();
	}

	// The scores the leaderboard prints, in its order.
	static List<int> Leaderboard (string printed)
	{
		// Trim drops the trailing newline, so no empty last line is parsed. The first line must be
		// the header and each later line one score. int.Parse accepts a trailing carriage return
		// because it allows surrounding white space. With no scores the list is empty.
		string[] lines = printed.Trim ().Split ('\n');
		Assert.Equal ("Leaderboard:", lines [0].Trim ());
		List<int> scores = new List<int> ();
		for (int i = 1; i < lines.Length; i++) {
			scores.Add (int.Parse (lines [i]));
		}
		return scores;
	}

	// ---------------- Result ----------------

	[Fact]
	public void LabelsSlideInAfterTheOpening ()
	{
		using (Session s = new Session ()) {
			PlayToEnd (s, true, 1);
			string open = ToResult (s);
			Assert.Contains ("label Label StageName: Country Stage\n", open);
			Assert.DoesNotContain ("label Label KillCount", open);
			Assert.DoesNotContain ("label Label ThisScore", open);
			ResultGameValue v = Value;
			Assert.True (v.getStageClear () && v.getKillCount () > 0);
			string shown = s.Run ("wait 2.6", "show");
			Assert.Contains ("label Label KillCount: " + v.getKillCount () + "\n", shown);
			Assert.Contains ("label Label LiveTime: 60\n", shown);
			Assert.Contains ("label Label GetCoin: 1\n", shown);
			// The score is kills * 50 plus 60 s * 10 and 1 coin * 100, which makes the 700; 8
			// kills would give 1100.
			Assert.Contains ("label Label ThisScore: " + (v.getKillCount () * 50 + 700) + "\n", shown);
		}
	}

	[Theory]
	[InlineData (true)]
	[InlineData (false)]
	public void HighScoreEffectsOnlyOnANewHighScore (bool newHigh)
	{
		using (Session s = new Session ()) {
			// A saved 100 is expected to be beaten by a clear and 99999 not.
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_high_score_01", newHigh ? 100 : 99999));
			PlayToEnd (s, true);
			ToResult (s);
			// 3.7 s into the result, the magic sprite shows only on a new high score. 1.5 s later
			// come the new-high label and the jingle, with three se_pan sounds across the two
			// screens; without a new high score, ThisScore stays shown instead.
			string magic = s.Run ("wait 3.7", "show");
			Assert.Equal (newHigh, magic.Contains ("sprite Sprite Magic1: magic\n"));
			string end = s.Run ("wait 1.5", "show");
			Assert.Equal (newHigh, end.Contains ("label Label NewHighScore: New High Score!\n"));
			// Splitting on se_pan gives one more part than there are occurrences, hence the - 1.
			Assert.Equal (newHigh ? 3 : 0, (magic + end).Split ("se_pan").Length - 1);
			Assert.Equal (newHigh, end.Contains ("se_jingle"));
			Assert.Equal (!newHigh, end.Contains ("label Label ThisScore"));
			Assert.Equal (newHigh ? Value.getThisScore () : 99999, SaveManager.GetPrefInt ("pref_key_high_score_01", 0));
		}
	}

	[Theory]
	[InlineData (RuntimePlatform.Android, "buttons: Button Retry | Button Return\n")]
	[InlineData (RuntimePlatform.IPhonePlayer, "buttons: Button Retry | Button Return | Button GameCenter\n")]
	public void ButtonsAfterTheLabels (RuntimePlatform platform, string buttons)
	{
		using (Session s = new Session (platform)) {
			// 99999 keeps this game from being a new high score. The screen must show no buttons
			// at 2.8 s; 0.4 s later come Retry and Return, plus GameCenter on iPhone, and Share
			// with the btn_twitter sprite.
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_high_score_01", 99999));
			PlayToEnd (s, false);
			ToResult (s);
			string before = s.Run ("wait 2.8", "show");
			Assert.Contains ("label Label ThisScore", before);
			Assert.Contains ("buttons: \n", before);
			Assert.DoesNotContain ("Button Share", before);
			string after = s.Run ("wait 0.4", "show");
			Assert.Contains (buttons, after);
			Assert.Contains ("sprite Button Share: btn_twitter\n", after);
		}
	}

	[Fact]
	public void HistoryAchievementsToastAndScoreSavedAtTheEnd ()
	{
		using (Session s = new Session ()) {
			// With stage 2 already unlocked, clearing stage 1 brings no next-stage toast, leaving
			// the toast label to the achievement.
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_next_stage", 2));
			// The board is captured before play so that the new score can be added to it.
			List<int> reported = Leaderboard (Printed (GameCenterManager.Instance.ShowLeaderBoard));
			PlayToEnd (s, true);
			Assert.Contains ("label Label Toast: Achievement unlocked!\n", s.Run ("wait 0.5", "show"));
			int kills = Value.getKillCount ();
			// One 60 s game on stage 1: entries 5 and 6 hold 60, and entries 7 and 8 hold the
			// kills, matching the sums and bests traced in HistoryCountsEveryGame.
			int[] history = { 1, 0, 0, 0, 0, 60, 60, kills, kills, 1, 0, 0, 0, 0 };
			for (int i = 0; i < history.Length; i++) {
				Assert.Equal (history [i], SaveManager.GetPrefInt (HISTORY [i], 0));
			}
			// ACV [4] comes with clearing stage 1, and ACV [26] only when the game had no kill.
			Assert.True (SaveManager.GetPrefBool (ACV [4], false));
			Assert.Equal (kills == 0, SaveManager.GetPrefBool (ACV [26], false));
			reported.Add (Value.getThisScore ());
			// Both lists are sorted, so only the scores are compared, not the printed order.
			reported.Sort ();
			List<int> now = Leaderboard (Printed (GameCenterManager.Instance.ShowLeaderBoard));
			now.Sort ();
			Assert.Equal (reported, now);
		}
	}

	[Theory]
	[InlineData ("click Button Retry", "GameBase")]
	[InlineData ("click Button Return", "MainMenu")]
	[InlineData ("key escape", "MainMenu")]
	public void RetryAndReturn (string command, string scene)
	{
		using (Session s = new Session ()) {
			s.Saved (() => {
				SaveManager.SetPrefInt ("pref_key_next_stage", 2);
				SaveManager.SetPrefInt ("pref_key_last_stage", 2);
			});
			PlayToEnd (s, false);
			ToResult (s);
			// Escape in the first second of the result leaves the scene unchanged. Four seconds
			// later the given command must lead to its scene.
			s.Run ("key escape", "wait 1");
			Assert.Equal ("Result", Application.loadedLevelName);
			s.Run ("wait 4", command, "wait 1");
			Assert.Equal (scene, Application.loadedLevelName);
			// Only one RootController may be left after the scene change, and stage 2 must still
			// be selected.
			Assert.Single (GameObject.FindObjectsOfType (typeof(RootController)));
			Assert.Equal (2, Session.Find<StageController> ().getStageNo ());
		}
	}

	[Fact]
	public void LeaderboardListsTheScoresBestFirst ()
	{
		using (Session s = new Session (RuntimePlatform.IPhonePlayer)) {
			// A clear and a game over give two different scores. The GameCenter button, clicked 3
			// s into the second result, prints the board, which must list both with no score above
			// the one before it.
			PlayToEnd (s, true);
			int first = Value.getThisScore ();
			ToResult (s);
			s.Run ("wait 5", "click Button Retry", "wait 1");
			PlayToEnd (s, false);
			int second = Value.getThisScore ();
			ToResult (s);
			s.Run ("wait 3");
			List<int> scores = Leaderboard (Printed (() => s.Run ("click Button GameCenter")));
			Assert.NotEqual (first, second);
			Assert.Contains (first, scores);
			Assert.Contains (second, scores);
			for (int i = 1; i < scores.Count; i++) {
				Assert.True (scores [i - 1] >= scores [i]);
			}
		}
	}

	// ---------------- Everywhere ----------------

	[Fact]
	public void SavesPersistAcrossRunsEncrypted ()
	{
		using (Session s = new Session ()) {
			// Starting from 42 coins, the expected x22 after buying Jack and a clear is 42 less
			// 20. The test thus expects the shop to charge 20 and no coin to be added in play. BGM
			// in the options must leave the menu music muted.
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_coin", 42));
			s.Run ("click Button Shop", "wait 0.5", "click Button Jack", "wait 0.5", "click Button ShopOk", "wait 0.5");
			s.Run ("click Button Option", "wait 0.5", "click Button BGM", "wait 0.5");
			PlayToEnd (s, true);
			int score = Value.getThisScore ();
			s.Restart ();
			string menu = s.Show ();
			Assert.Contains ("label Label CoinCount: x22\n", menu);
			Assert.Contains ("label Label HighScoreValue: " + score + "\n", menu);
			Assert.Contains ("music: bgm_menu (muted)\n", menu);
			Assert.True (SaveManager.GetPrefBool ("pref_key_style_01", false));
			Assert.Equal (2, SaveManager.GetPrefInt ("pref_key_next_stage", 0));
			Assert.Equal (60, SaveManager.GetPrefInt (HISTORY [5], 0));
			Assert.True (SaveManager.GetPrefBool (ACV [4], false));
			// Reads the prefs file as JSON. Each value, after its first two characters, must be at
			// least 16 characters long and must not parse as an int, so a plain number fails. A
			// value shorter than two characters makes Substring throw.
			Dictionary<string, string> file = JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (s.Prefs));
			Assert.Contains ("pref_key_coin", file.Keys);
			foreach (KeyValuePair<string, string> kv in file) {
				string value = kv.Value.Substring (2);
				Assert.False (value.Length < 16 || int.TryParse (value, out int plain), kv.Key + " is in clear: " + value);
			}
		}
	}

	[Fact]
	public void UIRootFitsTheScreen ()
	{
		// At 1024 x 768 the root must use a fixed manual height of 720 with no height limits. A
		// new screen size is picked up on foreground, not on background: 1136 x 640 gives 640.
		using (Session s = new Session (width: 1024, height: 768)) {
			UIRoot root = Session.Find<UIRoot> ();
			Assert.False (root.automatic);
			Assert.Equal (720, root.manualHeight);
			Assert.Equal (1, root.minimumHeight);
			Assert.Equal (int.MaxValue, root.maximumHeight);
			Screen.width = 1136;
			Screen.height = 640;
			s.Run ("background");
			Assert.Equal (720, root.manualHeight);
			s.Run ("foreground");
			Assert.Equal (640, root.manualHeight);
		}
	}

	[Fact]
	public void FpsLabelShowsTheFrameRate ()
	{
		using (Session s = new Session ()) {
			Match fps = Regex.Match (s.Run ("wait 1", "show"), "label Label FPS: FPS : ([0-9.]+)\n");
			Assert.True (fps.Success);
			// frames over float seconds: 30 give or take the rounding, e.g. 29.999992
			Assert.InRange (float.Parse (fps.Groups [1].Value, CultureInfo.InvariantCulture), 29.99f, 30.01f);
		}
	}

	// ---------------- Rules ----------------

	static ResultGameValue InGame (Session s)
	{
		// Starts a game so that a ResultGameValue exists; the rule tests then call SetGameValue on
		// it directly.
		s.Play ();
		return Value;
	}

	[Theory]
	[InlineData (1, 9)]
	[InlineData (2, 10)]
	[InlineData (3, 11)]
	[InlineData (4, 12)]
	public void HistoryCountsEveryGame (int stage, int stageKey)
	{
		using (Session s = new Session ()) {
			ResultGameValue v = InGame (s);
			// Two games on one stage: 7 kills in 30 s, then 3 kills in 20 s with a clear. Entry 5
			// sums the time to 50 and entry 6 keeps the best, 30. Entry 7 sums the kills to 10 and
			// entry 8 keeps the best, 7. The stage's own entry, 9 to 12 for stages 1 to 4, counts
			// 2 games.
			v.SetGameValue (false, false, false, stage, 3, 0, 7, 30, 0);
			v.SetGameValue (false, true, false, stage, 3, 0, 3, 20, 0);
			int[] expected = new int[14];
			expected [3] = 2;
			expected [5] = 50;
			expected [6] = 30;
			expected [7] = 10;
			expected [8] = 7;
			expected [stageKey] = 2;
			expected [13] = 1;
			for (int i = 0; i < expected.Length; i++) {
				Assert.Equal (expected [i], SaveManager.GetPrefInt (HISTORY [i], 0));
			}
		}
	}

	[Fact]
	public void HistoryIsCappedAt999999999 ()
	{
		using (Session s = new Session ()) {
			// Entries 6 and 8 start at 5, entries 5 and 7 at 999999990, and the rest at 999999999.
			// A game of 1000000000 kills and seconds must leave every one at 999999999, whether a
			// sum or a best would pass that value or it is already there.
			int[] keys = { 0, 5, 6, 7, 8, 10, 13 };
			s.Saved (() => {
				foreach (int k in keys) {
					SaveManager.SetPrefInt (HISTORY [k], k == 6 || k == 8 ? 5 : k == 5 || k == 7 ? 999999990 : 999999999);
				}
			});
			InGame (s).SetGameValue (false, false, false, 2, 0, 0, 1000000000, 1000000000, 0);
			foreach (int k in keys) {
				Assert.Equal (999999999, SaveManager.GetPrefInt (HISTORY [k], 0));
			}
		}
	}

	/// <summary>
	/// Row layout: stage, clear, no damage, then this game's kills and seconds, then the saved
	/// total time, saved total kills and saved coins, then the achievement indexes already held and
	/// those expected afterwards.
	/// </summary>
	[Theory]
	// stage 4 time in one run
	[InlineData (4, false, false, 1, 299, 0, 0, 0, "", "")]
	[InlineData (4, false, false, 1, 300, 0, 0, 0, "", "10")]
	// clear and no damage on stages 1 to 3 only
	[InlineData (1, true, false, 1, 60, 0, 0, 0, "", "4")]
	[InlineData (3, true, true, 1, 60, 0, 0, 0, "", "6 9")]
	[InlineData (4, true, true, 1, 60, 0, 0, 0, "", "")]
	[InlineData (2, false, true, 1, 60, 0, 0, 0, "", "")]
	// total time
	[InlineData (1, false, false, 1, 9, 990, 0, 0, "", "")]
	[InlineData (1, false, false, 1, 10, 990, 0, 0, "", "11")]
	[InlineData (1, false, false, 1, 9, 4990, 0, 0, "", "11")]
	[InlineData (1, false, false, 1, 10, 4990, 0, 0, "", "11 12")]
	[InlineData (1, false, false, 1, 9, 9990, 0, 0, "", "11 12")]
	[InlineData (1, false, false, 1, 10, 9990, 0, 0, "", "11 12 13")]
	[InlineData (1, false, false, 1, 9, 29990, 0, 0, "", "11 12 13")]
	[InlineData (1, false, false, 1, 10, 29990, 0, 0, "", "11 12 13 14")]
	// kills in one run (and the total)
	[InlineData (1, false, false, 49, 10, 0, 0, 0, "", "")]
	[InlineData (1, false, false, 50, 10, 0, 0, 0, "", "15")]
	[InlineData (1, false, false, 99, 10, 0, 0, 0, "", "15")]
	[InlineData (1, false, false, 100, 10, 0, 0, 0, "", "15 16 19")]
	[InlineData (1, false, false, 199, 10, 0, 0, 0, "", "15 16 19")]
	[InlineData (1, false, false, 200, 10, 0, 0, 0, "", "15 16 17 19")]
	[InlineData (1, false, false, 299, 10, 0, 0, 0, "", "15 16 17 19")]
	[InlineData (1, false, false, 300, 10, 0, 0, 0, "", "15 16 17 18 19")]
	// total kills
	[InlineData (1, false, false, 1, 10, 0, 98, 0, "", "")]
	[InlineData (1, false, false, 1, 10, 0, 99, 0, "", "19")]
	[InlineData (1, false, false, 1, 10, 0, 498, 0, "", "19")]
	[InlineData (1, false, false, 1, 10, 0, 499, 0, "", "19 20")]
	[InlineData (1, false, false, 1, 10, 0, 998, 0, "", "19 20")]
	[InlineData (1, false, false, 1, 10, 0, 999, 0, "", "19 20 21")]
	[InlineData (1, false, false, 1, 10, 0, 1498, 0, "", "19 20 21")]
	[InlineData (1, false, false, 1, 10, 0, 1499, 0, "", "19 20 21 22")]
	// saved coins
	[InlineData (1, false, false, 1, 10, 0, 0, 49, "", "")]
	[InlineData (1, false, false, 1, 10, 0, 0, 50, "", "23")]
	[InlineData (1, false, false, 1, 10, 0, 0, 99, "", "23")]
	[InlineData (1, false, false, 1, 10, 0, 0, 100, "", "23 24")]
	[InlineData (1, false, false, 1, 10, 0, 0, 299, "", "23 24")]
	[InlineData (1, false, false, 1, 10, 0, 0, 300, "", "23 24 25")]
	// NeverKill, Pacifist
	[InlineData (1, true, false, 0, 60, 0, 0, 0, "", "4 26")]
	[InlineData (1, true, true, 0, 60, 0, 0, 0, "", "4 7 26 27")]
	[InlineData (1, false, true, 0, 60, 0, 0, 0, "", "")]
	// already unlocked: no toast again
	[InlineData (1, true, false, 0, 60, 0, 0, 0, "4 26", "4 26")]
	public void AchievementThresholds (int stage, bool clear, bool noDmg, int kills, int live,
		int savedTime, int savedKills, int coins, string had, string expected)
	{
		// Thresholds from the rows: 300 s on stage 4 gives 10. A total time of 1000, 5000, 10000
		// and 30000 s gives 11 to 14, so 990 saved + 10 unlocks 11 but + 9 does not. 50, 100, 200
		// and 300 kills in one game give 15 to 18. Total kills of 100, 500, 1000 and 1500 give 19
		// to 22. Saved coins of 50, 100 and 300 give 23 to 25.
		using (Session s = new Session ()) {
			s.Saved (() => {
				SaveManager.SetPrefInt (HISTORY [5], savedTime);
				SaveManager.SetPrefInt (HISTORY [7], savedKills);
				SaveManager.SetPrefInt ("pref_key_coin", coins);
				// Achievements already held are set by index before the game; an empty string
				// splits to none.
				foreach (string i in had.Split (' ', StringSplitOptions.RemoveEmptyEntries)) {
					SaveManager.SetPrefBool (ACV [int.Parse (i)], true);
				}
			});
			InGame (s).SetGameValue (noDmg, clear, false, stage, 0, 0, kills, live, 0);
			List<string> unlocked = new List<string> ();
			for (int i = 0; i < ACV.Length; i++) {
				if (SaveManager.GetPrefBool (ACV [i], false)) {
					unlocked.Add (i.ToString ());
				}
			}
			Assert.Equal (expected, string.Join (" ", unlocked));
			string shown = s.Run ("wait 0.5", "show");
			// The toast and the jingle come only when the game unlocked something new, that is,
			// when the expected list differs from what was already held.
			bool toast = expected != had;
			Assert.Equal (toast, shown.Contains ("label Label Toast: Achievement unlocked!\n"));
			Assert.Equal (toast, shown.Contains ("se_jingle"));
		}
	}

	[Fact]
	public void SavesReadBackAfterARestart ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => {
				// Written straight through PlayerPrefs, not SaveManager, so reading it back
				// through SaveManager must fall back to the defaults given.
				PlayerPrefs.SetString ("test_broken", "not saved by the game");
				SaveManager.SetPrefInt ("test_int", -123456);
				SaveManager.SetPrefBool ("test_true", true);
				SaveManager.SetPrefBool ("test_false", false);
				SaveManager.setPrefString ("test_text", "Zombie ゾンビ");
				SaveManager.setPrefString ("test_empty", "");
			});
			Assert.Equal (-123456, SaveManager.GetPrefInt ("test_int", 0));
			Assert.True (SaveManager.GetPrefBool ("test_true", false));
			Assert.False (SaveManager.GetPrefBool ("test_false", true));
			Assert.Equal ("Zombie ゾンビ", SaveManager.GetPrefString ("test_text", "none"));
			// An empty saved string reads back as the default, the same as a key that was never
			// saved.
			Assert.Equal ("none", SaveManager.GetPrefString ("test_empty", "none"));
			Assert.Equal (7, SaveManager.GetPrefInt ("test_missing", 7));
			Assert.True (SaveManager.GetPrefBool ("test_missing", true));
			Assert.Equal ("none", SaveManager.GetPrefString ("test_missing", "none"));
			Assert.Equal (5, SaveManager.GetPrefInt ("test_broken", 5));
			Assert.True (SaveManager.GetPrefBool ("test_broken", true));
		}
	}
}
