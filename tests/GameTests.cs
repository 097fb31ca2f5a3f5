/*
 * Drives the game end to end through a Session. Tests seed saved prefs with Preset or Saved, start
 * play, and send text commands such as hold, let, click and wait through Run. They read the screen
 * back as text from Show or Run and assert on its labels, sprites, buttons, sounds and music.
 * Helpers read state straight from the scene: labels and sprites by object name, the game state
 * through Session.Game, and the player by its Player tag. Until and Fight advance the game one
 * command at a time, 30 commands per nominal second, so a condition that never holds fails with
 * "timed out" or a false result rather than hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Seeds the stage and style the game starts with. A style above 0 is also marked owned under a
	/// key built by appending its number: style 3 gives pref_key_style_03, so only one-digit styles
	/// fit that form. coinHelp true marks the coin help as already seen, so most tests never meet
	/// that screen.
	/// </summary>
	static void Preset (Session s, int stage, int style, bool coinHelp = true)
	{
		s.Saved (() => {
			SaveManager.SetPrefInt ("pref_key_last_stage", stage);
			SaveManager.SetPrefInt ("pref_key_last_style", style);
			if (style > 0) {
				SaveManager.SetPrefBool ("pref_key_style_0" + style, true);
			}
			SaveManager.SetPrefBool ("pref_help_coin", coinHelp);
		});
	}

	static string Text (string label)
	{
		return GameObject.Find (label).GetComponent<UILabel> ().text;
	}

	static int Number (string label)
	{
		// Takes the first run of digits in the label: "Time : 57" gives 57 and "Killed : 12" gives
		// 12. A label with no digit gives an empty match, which makes int.Parse throw.
		return int.Parse (Regex.Match (Text (label), "\\d+").Value);
	}

	static GameController.GAME_STATE State {
		get { return Session.Game.getGameState (); }
	}

	static Transform Player {
		get { return GameObject.FindWithTag ("Player").transform; }
	}

	static Enemy[] Enemies ()
	{
		// Dead and airborne zombies stay in this list; Nearest filters them out where that
		// matters.
		return Array.ConvertAll (GameObject.FindObjectsOfType (typeof(Enemy)), o => (Enemy)o);
	}

	// Frame by frame until the condition holds.
	static void Until (Session s, Func<bool> done, float seconds)
	{
		// The condition is checked before each wait, so one that already holds costs no frame.
		// With seconds 2 it is checked up to 60 times, running at most 60 waits of 0.03 s (1.8 s
		// of game time) before the assert fails.
		for (int i = 0; !done (); i++) {
			Assert.True (i < seconds * 30, "timed out");
			s.Run ("wait 0.03");
		}
	}

	// Plays with the keys until done: walks to a coin when no zombie is near, else turns to the
	// nearest landed zombie and holds fire.
	static bool Fight (Session s, float seconds, Func<bool> done)
	{
		// Keys currently held down, so a hold or let command is sent only when a key's wanted
		// state changes.
		HashSet<string> held = new HashSet<string> ();
		bool met = false;
		// Every command sent, key change or wait, counts as one frame of the seconds * 30 budget.
		// Once the budget is spent, done is not called again, so met keeps its last result, false.
		for (int frames = 0; frames < seconds * 30 && !(met = done ());) {
			Transform p = Player;
			Component aim = Nearest (p, typeof(Enemy)), coin = Nearest (p, typeof(Coin));
			// Walks to a coin only when no landed live zombie is within 8 units (64 is 8 squared).
			// With no coin it stands and fires, even when no zombie is there.
			bool walk = coin != null && (aim == null || (aim.transform.position - p.position).sqrMagnitude > 64f);
			aim = walk ? coin : aim;
			// Signed angle from the player's heading to the target, from -180 to 180. With a
			// heading of 10° and the target at 40° it gives 30, so right is held; within ±4°
			// neither turn key is held.
			float turn = aim == null ? 0f : Mathf.DeltaAngle (p.eulerAngles.y, Quaternion.LookRotation (aim.transform.position - p.position).eulerAngles.y);
			// Up is held only when the coin is within 45° of the heading, so the player turns in
			// place first; space fires whenever the player is not walking.
			Dictionary<string, bool> want = new Dictionary<string, bool> {
				{ "right", turn > 4f }, { "left", turn < -4f }, { "space", !walk }, { "up", walk && Math.Abs (turn) < 45f }
			};
			int before = frames;
			foreach (KeyValuePair<string, bool> key in want) {
				// HashSet.Add is true only for a newly held key and Remove only for one that was
				// held, so a command goes out exactly when a key changes.
				if (key.Value ? held.Add (key.Key) : held.Remove (key.Key)) {
					s.Run ((key.Value ? "hold " : "let ") + key.Key);
					frames++;
				}
			}
			// When no key changed this round, a 0.03 s wait keeps game time moving.
			if (frames == before) {
				s.Run ("wait 0.03");
				frames++;
			}
		}
		// Releases whatever is still held, so the rest of the test starts with no key down.
		foreach (string key in held) {
			s.Run ("let " + key);
		}
		return met;
	}

	/// <summary>
	/// Enemies in the air or dead are skipped, so aiming and the lock-on check use landed live
	/// zombies only. Every object of other types, such as Coin, counts. Returns null when nothing
	/// qualifies, which Fight treats as no target.
	/// </summary>
	static Component Nearest (Transform p, Type type)
	{
		Component near = null;
		foreach (Component c in GameObject.FindObjectsOfType (type)) {
			Enemy e = c as Enemy;
			if ((e == null || !e.isAir () && !e.isDead ())
				&& (near == null || (c.transform.position - p.position).sqrMagnitude < (near.transform.position - p.position).sqrMagnitude)) {
				near = c;
			}
		}
		return near;
	}

	[Theory]
	[InlineData (1, "bgm_country")]
	[InlineData (2, "bgm_desert")]
	[InlineData (3, "bgm_ice")]
	[InlineData (4, "bgm_halloween")]
	public void LoadPanelCountdownAndStageMusic (int stage, string music)
	{
		using (Session s = new Session ()) {
			Preset (s, stage, 0);
			SaveManager.SetPrefBool ("pref_help", true);
			s.Run ("click Button Start");
			Until (s, () => Application.loadedLevelName == "GameBase", 2);
			string load = s.Show ();
			Assert.Contains ("label Label Load: Loading...", load);
			// The tip is whatever the Meigen label shows. It must equal one of the localized texts
			// LOAD_1 to LOAD_21, so any of those 21 passes.
			string tip = Regex.Match (load, "label Label Meigen: (.*)\n").Groups [1].Value;
			Assert.Contains (Enumerable.Range (1, 21), i => Localization.instance.Get ("LOAD_" + i) == tip);
			// The load label must be gone by the time Ready shows, and the timer label must not
			// show yet at Go!.
			Until (s, () => (load = s.Show ()).Contains ("label Label CountReady: Ready"), 1);
			Assert.DoesNotContain ("Label Load", load);
			Until (s, () => (load = s.Show ()).Contains ("label Label CountStart: Go!"), 3);
			Assert.DoesNotContain ("Label Timer", load);
			Until (s, () => State == GameController.GAME_STATE.PLAYING, 2);
			// Half a second into play, the screen must show the timer, a lit first heart, the
			// Pause and Fire buttons and the stage's music.
			string play = s.Run ("wait 0.5", "show");
			Assert.Contains ("label Label Timer: Time : ", play);
			Assert.Contains ("sprite Sprite Heart1: heart_on", play);
			Assert.Contains ("buttons: Button Pause | Button Fire", play);
			Assert.Contains ("music: " + music + "\n", play);
		}
	}

	[Fact]
	public void KeysAndStickMoveAndTurnAndLockOnTurnsToANearZombie ()
	{
		// Holding up for 1 s moves the player 5 to 8 units along +z. Holding left for 0.5 s turns
		// it to between 300° and 320°.
		using (Session s = new Session ()) {
			s.Play ();
			s.Run ("hold up", "wait 1", "let up");
			Assert.InRange (Player.position.z, 5f, 8f);
			s.Run ("hold left", "wait 0.5", "let left");
			Assert.InRange (Player.eulerAngles.y, 300f, 320f);
			Vector3 at = Player.position;
			// A touch followed by a drag 60 px down moves the player as a stick would. Dragging to
			// 60 px right of the touch point must leave the heading 30° to 60° clockwise of 315°.
			s.Run ("touch 480 320", "drag 480 380", "wait 0.5");
			Assert.True ((Player.position - at).magnitude > 2f, "stick moves");
			s.Run ("drag 540 320", "wait 0.5", "lift");
			Assert.InRange (Mathf.DeltaAngle (315f, Player.eulerAngles.y), 30f, 60f);
			// With no input, the heading changing on its own within 30 s is taken as lock-on
			// starting. One second later, the nearest landed live zombie must lie within 10° of
			// straight ahead.
			float facing = Player.eulerAngles.y;
			Until (s, () => Player.eulerAngles.y != facing, 30);
			s.Run ("wait 1");
			Transform near = Nearest (Player, typeof(Enemy)).transform;
			Assert.InRange (Mathf.DeltaAngle (Player.eulerAngles.y, Quaternion.LookRotation (near.position - Player.position).eulerAngles.y), -10f, 10f);
		}
	}

	[Theory]
	[InlineData (0, "hold space", "se_gun", typeof(Bullet), 1)]
	[InlineData (1, "press Button Fire", "se_gun", typeof(Bullet), 3)]
	[InlineData (2, "hold space", "se_gun", typeof(Grenade), 1)]
	[InlineData (3, "press Button Fire", "se_throw", typeof(Shuriken), 1)]
	[InlineData (4, "hold space", "se_punch", typeof(Arm), 1)]
	public void EachStyleFiresItsShot (int style, string fire, string sound, Type shot, int count)
	{
		// Style 1 fires three bullets per fire command and the other styles one shot. The count is
		// read right after the single command.
		using (Session s = new Session ()) {
			Preset (s, 1, style);
			s.Play ();
			s.Show ();
			Assert.Empty (GameObject.FindObjectsOfType (shot));
			s.Run (fire);
			Assert.Equal (count, GameObject.FindObjectsOfType (shot).Length);
			Assert.Contains ("sounds: " + sound + "\n", s.Show ());
		}
	}

	[Fact]
	public void ZombiesDropLandChaseDieSplitAndLevelUp ()
	{
		using (Session s = new Session ()) {
			Preset (s, 4, 3);
			s.Play ();
			// Waits for a zombie dropping from above 24.5 units, then follows that one until it
			// lands at y 0, to one decimal place.
			Until (s, () => Array.Exists (Enemies (), e => e.isAir () && e.transform.position.y > 24.5f), 10);
			Enemy first = Array.Find (Enemies (), e => e.isAir ());
			Until (s, () => !first.isAir (), 5);
			Assert.Equal (0f, first.transform.position.y, 1);
			// After the landing, the screen must report 1 to 9 zombies walking.
			Assert.Matches ("enemies: \\d+ \\([1-9] walking\\)", s.Show ());
			float far = (first.transform.position - Player.position).magnitude;
			s.Run ("wait 1");
			// Chasing means closing more than 2 units on the player in one second.
			Assert.True ((first.transform.position - Player.position).magnitude < far - 2f, "chases");
			int before = 0, after = 0;
			bool split = false;
			// before and after hold the most zombies seen at once, while the kill count is under
			// 10 and from 10 on. split turns true once a dead zombie of scale 2 has exactly two
			// airborne zombies at its z, each 2 units (±0.01) to one side on x.
			bool ok = Fight (s, 45, () => {
				Enemy[] all = Enemies ();
				if (Number ("Label KillCount") < 10) {
					before = Math.Max (before, all.Length);
				} else {
					after = Math.Max (after, all.Length);
				}
				foreach (Enemy big in all) {
					Vector3 b = big.transform.position;
					split |= big.isDead () && big.transform.localScale.x == 2f && Array.FindAll (all, e => e.isAir ()
						&& e.transform.position.z == b.z && Math.Abs (Math.Abs (e.transform.position.x - b.x) - 2f) < 0.01f).Length == 2;
				}
				return split && after > 10;
			});
			Assert.True (ok, split + ", " + after);
			// At most exactly 10 zombies at once before ten kills, against more than 10 after, is
			// the level-up being checked.
			Assert.Equal (10, before);
			string shown = s.Show ();
			Assert.Contains ("se_hit", shown);
			Assert.Matches ("label Label KillCount: Killed : 1\\d\n", shown);
		}
	}

	[Fact]
	public void ACoinIsPickedUpAndItsHelpShowsTheFirstTimeOnly ()
	{
		using (Session s = new Session ()) {
			Preset (s, 1, 0, false);
			s.Play ();
			// Fights for up to 40 s until the HelpCoin screen appears. Play stays at time scale 0
			// until OK is clicked.
			Assert.True (Fight (s, 40, () => GameObject.Find ("HelpCoin") != null));
			s.Run ("wait 0.5");
			string help = s.Show ();
			Assert.Contains ("label Label HelpCoin: ", help);
			Assert.Contains ("Button HelpCoinOk", help);
			Assert.Equal (0f, Time.timeScale);
			s.Run ("click Button HelpCoinOk", "wait 0.5");
			Assert.Null (GameObject.Find ("HelpCoin"));
			Assert.Equal (1f, Time.timeScale);
			// OK stores the help as seen; the coin count must then reach x1 within 20 s.
			Assert.True (SaveManager.GetPrefBool ("pref_help_coin", false));
			Assert.True (Fight (s, 20, () => Text ("Label CoinCount") == "x1"));
			Assert.Contains ("se_coin", s.Show ());

			// After a restart, a coin on the field plus two more seconds of play must not bring
			// the help back. A done that is always false makes Fight run all 60 frames.
			s.Restart ();
			s.Play ();
			Assert.True (Fight (s, 40, () => GameObject.FindObjectsOfType (typeof(Coin)).Length > 0));
			Fight (s, 2, () => false);
			Assert.Null (GameObject.Find ("HelpCoin"));
			Assert.Equal (1f, Time.timeScale);
		}
	}

	[Fact]
	public void ZombiesTakeTheHeartsThenGameOverSpiralsTheCameraToTheResult ()
	{
		// Standing still lets zombies hit. Heart3 goes off first while Heart2 stays lit, and the
		// red damage filter shows, then is gone 0.2 s later.
		using (Session s = new Session ()) {
			s.Play ();
			Until (s, () => GameObject.Find ("Sprite Heart3").GetComponent<UISprite> ().spriteName == "heart_off", 40);
			string hit = s.Show ();
			Assert.Contains ("sprite Sprite Heart2: heart_on", hit);
			Assert.Contains ("sprite SlicedSprite DmgFilter: filter_red", hit);
			Assert.DoesNotContain ("DmgFilter", s.Run ("wait 0.2", "show"));
			Until (s, () => State == GameController.GAME_STATE.GAMEOVER, 30);
			Assert.Equal ("heart_off", GameObject.Find ("Sprite Heart1").GetComponent<UISprite> ().spriteName);
			// One second after game over, the message and music change. The camera's local
			// position moving more than 0.5 units in the next second is taken as its spiral, and
			// 15 s more reach the Result scene.
			string over = s.Run ("wait 1", "show");
			Assert.Contains ("label Label Msg: Game Over", over);
			Assert.Contains ("music: bgm_gameover", over);
			Transform camera = GameObject.Find ("Main Camera").transform;
			Vector3 at = camera.localPosition;
			s.Run ("wait 1");
			Assert.True ((camera.localPosition - at).magnitude > 0.5f, "spirals");
			Assert.Contains ("scene: Result", s.Run ("wait 15", "show"));
		}
	}

	[Fact]
	public void TheTimerRunsOutTicksAndFinishesUnlockingTheNextStage ()
	{
		using (Session s = new Session ()) {
			Preset (s, 1, 3);
			s.Play ();
			int start = Number ("Label Timer");
			s.Run ("wait 2");
			Assert.True (Number ("Label Timer") < start, "counts down");
			// Plays on until the timer label reads "Time : 4", so the last seconds of the
			// countdown remain to be watched.
			Assert.True (Fight (s, 60, () => Text ("Label Timer") == "Time : 4"));
			s.Show ();
			// Within 5 s more, the game must leave PLAYING for GAMEEND, with every zombie still on
			// the field dead.
			Assert.True (Fight (s, 5, () => State != GameController.GAME_STATE.PLAYING));
			Assert.Equal (GameController.GAME_STATE.GAMEEND, State);
			Assert.NotEmpty (Enemies ());
			Assert.All (Enemies (), e => Assert.True (e.isDead ()));
			string end = s.Run ("wait 1", "show");
			Assert.Contains ("label Label Msg: Finish!!", end);
			// string.Join over Regex.Matches lists each se_count sound in the order shown: three
			// se_count1 ticks, then one se_count2.
			Assert.Equal ("se_count1 se_count1 se_count1 se_count2", string.Join (" ", Regex.Matches (end, "se_count\\d")));
			Assert.Contains ("label Label Toast: " + Localization.instance.Get ("TOAST_MSG_NEXT"), end);
			// Clearing stage 1 sets the next stage to 2 and shows the next-stage toast.
			Assert.Equal (2, SaveManager.GetPrefInt ("pref_key_next_stage", 0));
		}
	}

	[Fact]
	public void PauseByButtonEscapeOrBackgroundThenPlayHelpAndReturn ()
	{
		using (Session s = new Session ()) {
			s.Play ();
			// Each of the three ways must stop the music and game time. "foreground" is sent every
			// round, and Play must bring back stage 1's bgm_country at time scale 1.
			foreach (string pause in new[] { "click Button Pause", "key escape", "background" }) {
				string paused = s.Run (pause, "wait 0.5", "show");
				Assert.Equal (GameController.GAME_STATE.PAUSE, State);
				Assert.Contains ("label Label Msg: Pause", paused);
				Assert.Contains ("music: none", paused);
				Assert.Equal (0f, Time.timeScale);
				string played = s.Run ("foreground", "click Button Play", "wait 0.5", "show");
				Assert.Equal (GameController.GAME_STATE.PLAYING, State);
				Assert.Contains ("music: bgm_country", played);
				Assert.Equal (1f, Time.timeScale);
			}
			s.Run ("click Button Pause", "click Button Help", "wait 0.5");
			Assert.Contains ("label Label Help: ", s.Show ());
			s.Run ("click Button HelpOk", "wait 0.5", "click Button Return", "wait 0.5");
			Assert.Contains ("label Label OkNgMsg: ", s.Show ());
			// After the return dialog is cancelled, neither the dialog nor the help screen is left
			// open.
			s.Run ("click Button DlgNg", "wait 0.5");
			Assert.Null (GameObject.Find ("OkNgDialog"));
			Assert.Null (GameObject.Find ("Help"));
			// The RootController is taken before the return so its destruction can be checked.
			// root == null uses UnityEngine.Object equality, under which a destroyed object equals
			// null. A new RootController must exist in MainMenu.
			GameObject root = GameObject.FindWithTag ("RootController");
			s.Run ("click Button Return", "wait 0.5", "click Button DlgOk", "wait 1");
			Assert.Contains ("scene: MainMenu", s.Show ());
			Assert.True (root == null, "the old RootController is destroyed");
			Assert.NotNull (GameObject.FindWithTag ("RootController"));
		}
	}

	[Fact]
	public void TheScoreIsSavedAsHighScoreAndTheStageCoinsAddToTheTotal ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => {
				SaveManager.SetPrefInt ("pref_key_coin", 7);
				SaveManager.SetPrefBool ("pref_help_coin", true);
			});
			s.Play ();
			Assert.True (Fight (s, 70, () => State != GameController.GAME_STATE.PLAYING));
			// Seconds played is 60 minus the timer. For example, 12 kills, 40 s and 2 coins must
			// give 12 * 50 + 40 * 10 + 2 * 100 = 1200 as stage 1's high score, and the saved coin
			// total must rise from 7 to 9.
			int kills = Number ("Label KillCount"), coins = Number ("Label CoinCount"), seconds = 60 - Number ("Label Timer");
			Assert.True (kills > 0 && coins > 0 && seconds > 0);
			Assert.Equal (kills * 50 + seconds * 10 + coins * 100, SaveManager.GetPrefInt ("pref_key_high_score_01", 0));
			Assert.Equal (7 + coins, SaveManager.GetPrefInt ("pref_key_coin", 0));
		}
	}

	[Fact]
	public void ATieIsNoNewHighScoreAndEachStageKeepsItsOwn ()
	{
		using (Session s = new Session ()) {
			// Plays from the menu, stands still until game over and returns whether the result
			// counts a new high score.
			Func<bool> standStillToGameOver = () => {
				s.Play ();
				Until (s, () => State == GameController.GAME_STATE.GAMEOVER, 60);
				return Session.Find<ResultGameValue> ().getUpdateHighScore ();
			};
			Assert.True (standStillToGameOver ());
			int first = SaveManager.GetPrefInt ("pref_key_high_score_01", 0);
			Assert.True (first > 0);
			s.Restart ();
			// The repeat on stage 1 ends with the same score, and an equal score is no new high
			// score.
			Assert.False (standStillToGameOver ());
			Assert.Equal (first, Session.Find<ResultGameValue> ().getThisScore ());
			// Stage 2 has no high score of its own yet. Its score is new and goes under
			// pref_key_high_score_02, while stage 1's stays as it was.
			Preset (s, 2, 0);
			Assert.True (standStillToGameOver ());
			Assert.Equal (first, SaveManager.GetPrefInt ("pref_key_high_score_01", 0));
			Assert.Equal (Session.Find<ResultGameValue> ().getThisScore (), SaveManager.GetPrefInt ("pref_key_high_score_02", 0));
		}
	}

	[Fact]
	public void ClearingAnEarlierStageNeverLowersTheUnlockedStage ()
	{
		using (Session s = new Session ()) {
			// With stage 3 already unlocked, clearing stage 1 must leave pref_key_next_stage at 3
			// and show no next-stage toast.
			Preset (s, 1, 3);
			SaveManager.SetPrefInt ("pref_key_next_stage", 3);
			s.Play ();
			Assert.True (Fight (s, 70, () => State != GameController.GAME_STATE.PLAYING));
			Assert.Equal (GameController.GAME_STATE.GAMEEND, State);
			Assert.Equal (3, SaveManager.GetPrefInt ("pref_key_next_stage", 0));
			Assert.DoesNotContain (Localization.instance.Get ("TOAST_MSG_NEXT"), s.Run ("wait 1", "show"));
		}
	}

	[Theory]
	[InlineData (1, 60, -1)]
	[InlineData (4, 0, 1)]
	public void TheTimerCountsDownOrOnStage4UpAndGivesTheSecondsPlayed (int stage, int start, int step)
	{
		// Stage 1 counts down from 60 and stage 4 counts up from 0. With live 6 the label must
		// read "Time : 54" on stage 1 and "Time : 6" on stage 4. live is read back and used in the
		// expected text, so any value from 5 to 7 passes.
		using (Session s = new Session ()) {
			Preset (s, stage, 0);
			s.Play ();
			s.Run ("wait 5");
			int live = Session.Find<TimerController> ().getLiveTime ();
			Assert.InRange (live, 5, 7);
			Assert.Equal ("Time : " + (start + step * live), Text ("Label Timer"));
		}
	}

	[Fact]
	public void AHitWhileStunnedCostsNoHeartAndTheThirdHeartEndsTheGameOnce ()
	{
		using (Session s = new Session ()) {
			s.Play ();
			Func<string, string> heart = name => GameObject.Find (name).GetComponent<UISprite> ().spriteName;
			GameObject player = GameObject.FindWithTag ("Player");
			// Two hits back to back cost one heart, since the second lands while the player is
			// stunned: Heart3 goes off and Heart2 stays lit.
			player.SendMessage ("ApplyDamage", 1);
			player.SendMessage ("ApplyDamage", 1);
			Assert.Equal ("heart_off", heart ("Sprite Heart3"));
			Assert.Equal ("heart_on", heart ("Sprite Heart2"));
			// 1.5 s later a hit turns Heart2 off, but the game goes on.
			s.Run ("wait 1.5");
			player.SendMessage ("ApplyDamage", 1);
			Assert.Equal ("heart_off", heart ("Sprite Heart2"));
			Assert.Equal (GameController.GAME_STATE.PLAYING, State);
			// Losing the third heart ends the game. A further hit after game over must not count a
			// second end, so pref_history_1 reads 1.
			s.Run ("wait 1.5");
			player.SendMessage ("ApplyDamage", 1);
			Assert.Equal (GameController.GAME_STATE.GAMEOVER, State);
			s.Run ("wait 1.5");
			player.SendMessage ("ApplyDamage", 1);
			s.Run ("wait 0.5");
			Assert.Equal ("heart_off", heart ("Sprite Heart1"));
			Assert.Equal (1, SaveManager.GetPrefInt ("pref_history_1", 0));
		}
	}

	[Theory]
	[InlineData (0, "Sprite Heart3")]
	[InlineData (2, "Sprite Heart4")]
	public void RepairRelightsTheHeartThatWentOff (int style, string last)
	{
		using (Session s = new Session ()) {
			// The last heart named in the data is the one damage turns off and repair relights:
			// Heart3 with style 0, Heart4 with style 2. Afterwards isNoDamage is true again.
			Preset (s, 1, style);
			s.Play ();
			LifeController life = Session.Find<LifeController> ();
			life.damage ();
			Assert.Contains ("sprite " + last + ": heart_off", s.Show ());
			life.repair ();
			Assert.Contains ("sprite " + last + ": heart_on", s.Show ());
			Assert.True (life.isNoDamage ());
		}
	}
}
