/*
 * Drives the main menu through a scripted Session and checks its state in the text returned by
 * Show, one scenario per test. Each test opens its own Session in a using block. It seeds saved
 * preferences inside Saved, sends clicks, keys, touches and waits through Run, then checks the
 * dump and the stored preferences. IABAndroid.answerPaid picks paid billing answers for the shop
 * tests. Restart is used where a test must show that choices outlive a reload.
 */
using UnityEngine;
using Xunit;

// The main menu: stage and style select, panel tabs, shops, lists, options, start, return, character.
public class MenuTests
{
	/// <summary>
	/// Reads the text of a live UILabel on the named object; GameObject.Find returns null for a
	/// missing or inactive name, so this then throws instead of returning empty text.
	/// </summary>
	static string Text (string name)
	{
		return GameObject.Find (name).GetComponent<UILabel> ().text;
	}

	[Fact]
	public void StageSelectShowsUnlockedStagesAndToastsWhenLocked ()
	{
		using (Session s = new Session ()) {
			// With nothing saved, only the first stage is open, so stepping right stays on Country
			// and shows the locked toast.
			s.Run ("click Button StageRight", "wait 0.5");
			string shown = s.Show ();
			Assert.Contains ("label Label Toast: Clear a stage to unlock the next one.", shown);
			Assert.Contains ("label Label StageName: Country", shown);
			// Raising pref_key_next_stage to 2 opens the second stage, and its saved high score
			// must appear beside it.
			s.Saved (() => {
				SaveManager.SetPrefInt ("pref_key_next_stage", 2);
				SaveManager.SetPrefInt ("pref_key_high_score_02", 1234);
			});
			s.Run ("click Button StageRight", "wait 0.5");
			shown = s.Show ();
			Assert.Contains ("label Label StageName: Desert", shown);
			Assert.Contains ("sprite Sprite StageImg: stage_002", shown);
			Assert.Contains ("label Label HighScoreValue: 1234", shown);
			// After the 0.5 s wait the earlier toast is gone and no new one is raised, because the
			// step was allowed.
			Assert.DoesNotContain ("Label Toast", shown);
		}
	}

	[Fact]
	public void StageCyclingWrapsWithinUnlockedStages ()
	{
		using (Session s = new Session ()) {
			// A value of 3 opens Country, Desert and Ice, so the pairs below are a click direction
			// and the stage name expected after it.
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_next_stage", 3));
			// Left from Country wraps to Ice, then Right wraps back to Country, so both ends of
			// the open range are covered.
			string[] steps = { "Left", "Ice", "Right", "Country", "Right", "Desert", "Left", "Country" };
			for (int i = 0; i < steps.Length; i += 2) {
				s.Run ("click Button Stage" + steps [i]);
				Assert.Equal (steps [i + 1], Text ("Label StageName"));
			}
			Assert.DoesNotContain ("Label Toast", s.Run ("wait 0.5", "show"));
		}
	}

	[Fact]
	public void StyleSelectShowsStatsAndMovesTheCamera ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => SaveManager.SetPrefBool ("pref_key_style_01", true));
			// Camera z is -10 on the stage tab; the style tab moves it to -6, and going back to
			// Stage returns it.
			Assert.Contains ("camera: (0.0, 1.0, -10.0)", s.Show ());
			// The one second wait lets the tab slide finish before StyleRight is clicked, so the
			// click reaches the style panel.
			s.Run ("click Button Style", "wait 1", "click Button StyleRight");
			string shown = s.Show ();
			Assert.Contains ("camera: (0.0, 1.0, -6.0)", shown);
			Assert.Contains ("label Label StyleName: Jack Style", shown);
			Assert.Contains ("label Label Weapon Name: Spread Shot", shown);
			// Stats are drawn as counts of sprites, so three hearts and two stars each are proven
			// by the last expected sprite being present and the next one absent.
			Assert.Contains ("sprite Sprite Heart3", shown);
			Assert.DoesNotContain ("Sprite Heart4", shown);
			Assert.Contains ("sprite Sprite Reload Star2", shown);
			Assert.DoesNotContain ("Sprite Reload Star3", shown);
			Assert.Contains ("sprite Sprite Speed Star2", shown);
			Assert.DoesNotContain ("Sprite Speed Star3", shown);
			s.Run ("click Button Stage", "wait 1");
			Assert.Contains ("camera: (0.0, 1.0, -10.0)", s.Show ());
		}
	}

	[Fact]
	public void StyleCyclingSkipsUnownedAndToastsWhenNoneOwned ()
	{
		using (Session s = new Session ()) {
			// With no outfit bought, stepping left has no other style to reach, so the name stays
			// Normal and the shop toast appears.
			s.Run ("click Button Style", "wait 1", "click Button StyleLeft", "wait 0.5");
			string shown = s.Show ();
			Assert.Contains ("label Label Toast: Buy outfits in the shop to unlock more styles.", shown);
			Assert.Contains ("label Label StyleName: Normal Style", shown);
			s.Saved (() => {
				SaveManager.SetPrefBool ("pref_key_style_02", true);
				SaveManager.SetPrefBool ("pref_key_style_04", true);
			});
			s.Run ("click Button Style", "wait 1");
			// Only styles 02 and 04 are owned, so cycling visits Skeleton and Crazy and skips
			// every unowned style in both directions.
			string[] steps = { "Right", "Skeleton", "Right", "Crazy", "Right", "Normal", "Left", "Crazy", "Left", "Skeleton", "Left", "Normal" };
			for (int i = 0; i < steps.Length; i += 2) {
				s.Run ("click Button Style" + steps [i]);
				Assert.Equal (steps [i + 1] + " Style", Text ("Label StyleName"));
			}
			Assert.DoesNotContain ("Label Toast", s.Run ("wait 0.5", "show"));
		}
	}

	[Fact]
	public void PanelTabsSlideOneAtATime ()
	{
		using (Session s = new Session ()) {
			// Option is clicked while the shop panel is still sliding in and is ignored, so after
			// the wait the shop, not the options, is showing.
			s.Run ("click Button Shop", "click Button Option", "wait 1");
			string shown = s.Show ();
			Assert.Contains ("Button Jack", shown);
			Assert.DoesNotContain ("Button BGM", shown);
			// The stage panel has slid away, so only one panel is ever on screen.
			Assert.DoesNotContain ("Button StageLeft", shown);
			s.Run ("click Button Option", "wait 1");
			shown = s.Show ();
			Assert.Contains ("Button BGM", shown);
			Assert.DoesNotContain ("Button Jack", shown);
		}
	}

	[Fact]
	public void OutfitShopBuysJackAndRefusesWhenShort ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_coin", 25));
			s.Run ("click Button Shop", "wait 1", "click Button Jack", "wait 0.5");
			string shown = s.Show ();
			Assert.Contains ("label Label CoinCount: x25", shown);
			// The dialog asks before any coins are taken: the count still reads x25.
			Assert.Contains ("label Label OkNgMsg: Buy the Jack outfit for 20 coins?", shown);
			Assert.Contains ("Button ShopOk | Button ShopNg", shown);
			s.Run ("click Button ShopOk", "wait 0.5");
			shown = s.Show ();
			// 25 - 20 leaves 5, and the first purchase also unlocks style 01 and achievement 1 in
			// saved preferences.
			Assert.Contains ("label Label CoinCount: x5", shown);
			Assert.Contains ("sprite Bought Jack: bought", shown);
			Assert.Contains ("label Label Toast: Achievement unlocked!", shown);
			Assert.True (SaveManager.GetPrefBool ("pref_key_style_01", false));
			Assert.True (SaveManager.GetPrefBool ("pref_acv_1", false));
			s.Run ("click Button SimpleOk", "wait 0.5", "click Button Skeleton", "wait 0.5");
			// The Skeleton outfit costs more than the 5 coins left, so a plain message is shown
			// instead of the confirm dialog.
			Assert.Contains ("label Label SimpleMsg: You don't have enough coins.", s.Show ());
		}
	}

	[Fact]
	public void CoinsCapAt999AndAShortPurchaseChangesNothing ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_coin", 990));
			IABAndroid.answerPaid = true;
			// 990 + 20 would be 1010, but both the label and the saved value stop at 999.
			s.Run ("click Button Shop", "wait 1", "click Button Coin20", "wait 2.5");
			Assert.Contains ("label Label CoinCount: x999", s.Show ());
			Assert.Equal (999, SaveManager.GetPrefInt ("pref_key_coin", 0));
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_coin", 25));
			s.Run ("click Button Shop", "wait 1", "click Button Skeleton", "wait 0.5");
			string shown = s.Show ();
			Assert.Contains ("label Label SimpleMsg: You don't have enough coins.", shown);
			Assert.DoesNotContain ("Button ShopOk", shown);
			// Asking CoinController for 30 coins out of 25 returns false and leaves the label, the
			// saved count and the Skeleton style unchanged.
			Assert.False (Session.Find<CoinController> ().subTotalCoin (30));
			Assert.Contains ("label Label CoinCount: x25", s.Show ());
			Assert.Equal (25, SaveManager.GetPrefInt ("pref_key_coin", 0));
			Assert.False (SaveManager.GetPrefBool ("pref_key_style_02", false));
		}
	}

	[Fact]
	public void InAppShopUnpaidFailsAndTakesClicksAgain ()
	{
		using (Session s = new Session ()) {
			s.Run ("click Button Shop", "wait 1");
			// answerPaid is not set here, so every billing request ends unpaid.
			string[] buttons = { "Coin5", "Coin20", "Ad", "Restore" };
			foreach (string button in buttons) {
				s.Run ("click Button " + button);
				// While a request is pending the Connect panel is up; after 2.5 s it has closed
				// and a result message stands in its place.
				Assert.Contains ("sprite Panel Connect: connect", s.Show ());
				s.Run ("wait 2.5");
				string shown = s.Show ();
				Assert.DoesNotContain ("Panel Connect", shown);
				// Restore reports success even when nothing was paid for, while the three
				// purchases report failure.
				Assert.Contains (button == "Restore" ? "label Label SimpleMsg: Your purchases have been restored."
					: "label Label SimpleMsg: The purchase could not be completed.", shown);
				Assert.False (SaveManager.GetPrefBool ("pref_key_remove_ad", false));
				// A failed ad removal must not change the coin count either.
				if (button == "Ad") {
					Assert.Equal (0, SaveManager.GetPrefInt ("pref_key_coin", 0));
					Assert.Contains ("label Label CoinCount: x0", shown);
				}
				s.Run ("click Button SimpleOk", "wait 0.5");
				// Closing the message with SimpleOk must leave the shop taking the next click, so
				// the loop reaches every button.
				Assert.DoesNotContain ("SimpleMsg", s.Show ());
			}
		}
	}

	[Fact]
	public void PaidBillingGrantsCoinsAndAdAndRestoreRegrantsAd ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => SaveManager.SetPrefInt ("pref_key_coin", 10));
			IABAndroid.answerPaid = true;
			s.Run ("click Button Shop", "wait 1", "click Button Coin5", "wait 2.5");
			// Coin5 adds 5 to the seeded 10, and Coin20 then adds 20 more, giving 35.
			Assert.Equal (15, SaveManager.GetPrefInt ("pref_key_coin", 0));
			s.Run ("click Button SimpleOk", "wait 0.5", "click Button Coin20", "wait 2.5");
			Assert.Equal (35, SaveManager.GetPrefInt ("pref_key_coin", 0));
			s.Run ("click Button SimpleOk", "wait 0.5", "click Button Ad", "wait 2.5");
			string shown = s.Show ();
			// Buying ad removal grants no coins, so the count stays x35, and the Ad price label is
			// replaced by the bought mark.
			Assert.Contains ("label Label CoinCount: x35", shown);
			Assert.Contains ("label Label SimpleMsg: Thank you for your purchase!", shown);
			Assert.Contains ("sprite Bought Ad: bought", shown);
			Assert.DoesNotContain ("Label Ad:", shown);
			Assert.True (SaveManager.GetPrefBool ("pref_key_remove_ad", false));
			// Restore brings back a purchase whose saved flag was lost.
			SaveManager.SetPrefBool ("pref_key_remove_ad", false);
			// Closing the message refreshes the shop from the cleared flag, so the bought mark
			// goes away.
			s.Run ("click Button SimpleOk", "wait 0.5");
			Assert.DoesNotContain ("Bought Ad", s.Show ());
			// With billing still answering paid, Restore sets pref_key_remove_ad again and puts
			// the mark back.
			s.Run ("click Button Restore", "wait 2.5");
			string restored = s.Show ();
			Assert.Contains ("label Label SimpleMsg: Your purchases have been restored.", restored);
			Assert.Contains ("sprite Bought Ad: bought", restored);
			Assert.True (SaveManager.GetPrefBool ("pref_key_remove_ad", false));
		}
	}

	[Fact]
	public void AchievementAndHistoryListsShowSavedValues ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => {
				SaveManager.SetPrefBool ("pref_acv_2", true);
				SaveManager.SetPrefInt ("pref_history_1", 3);
				SaveManager.SetPrefInt ("pref_history_6", 42);
			});
			s.Run ("click Button Achievement", "wait 1");
			string shown = s.Show ();
			// Each achievement row is a text label followed by a sprite: star when its pref_acv
			// flag is set, acv_not otherwise.
			Assert.Contains ("label Label AcvTxt: Buy the Jack outfit.\nsprite Sprite Acv: acv_not\n", shown);
			Assert.Contains ("label Label AcvTxt: Buy the Skeleton outfit.\nsprite Sprite Acv: star\n", shown);
			Assert.Contains ("label Label AcvTxt: Unlock all the other achievements.\nsprite Sprite Acv: acv_not\n", shown);
			Assert.DoesNotContain ("HistoryTxt", shown);
			// The two lists take turns in one space: showing history hides the achievements, and
			// AcvList brings them back.
			s.Run ("click Button HistoryList");
			shown = s.Show ();
			Assert.Contains ("label Label HistoryTxt: Games played in Normal style\nlabel Label HistoryValue: 3\n", shown);
			Assert.Contains ("label Label HistoryTxt: Total time survived\nlabel Label HistoryValue: 42 sec\n", shown);
			// An unsaved history value reads 0, not blank.
			Assert.Contains ("label Label HistoryTxt: Games not cleared\nlabel Label HistoryValue: 0\n", shown);
			Assert.DoesNotContain ("AcvTxt", shown);
			s.Run ("click Button AcvList");
			Assert.Contains ("AcvTxt", s.Show ());
		}
	}

	[Fact]
	public void OptionsTurnMusicAndSoundsOffAndSaveThem ()
	{
		using (Session s = new Session ()) {
			s.Run ("click Button Option", "wait 1");
			// Both options start on when nothing is saved.
			Assert.Contains ("sprite SlicedSprite BGM: check_box_on", s.Show ());
			s.Run ("click Button BGM", "click Button SE");
			string shown = s.Show ();
			Assert.Contains ("sprite SlicedSprite BGM: check_box\n", shown);
			Assert.Contains ("sprite SlicedSprite SE: check_box\n", shown);
			// Turning music off keeps the menu track loaded but muted rather than stopping it.
			Assert.Contains ("music: bgm_menu (muted)", shown);
			s.Run ("click Button Stage");
			// With sounds off a button click queues no sound, so the sound list is empty.
			Assert.Contains ("sounds: \n", s.Show ());
			// After Restart the saved flags alone must bring back both unchecked boxes and the
			// muted music.
			s.Restart ();
			Assert.False (SaveManager.GetPrefBool ("pref_key_bgm", true));
			Assert.False (SaveManager.GetPrefBool ("pref_key_se", true));
			s.Run ("click Button Option", "wait 1");
			shown = s.Show ();
			Assert.Contains ("sprite SlicedSprite BGM: check_box\n", shown);
			Assert.Contains ("music: bgm_menu (muted)", shown);
			Assert.Contains ("sounds: \n", shown);
		}
	}

	[Fact]
	public void StoppedMusicPlaysAgainWhenTheSameTrackIsAsked ()
	{
		using (Session s = new Session ()) {
			// Asking again for the track that was current before the stop must start it playing,
			// not be skipped as already current.
			SoundManager.Instance.stopBGM ();
			Assert.Contains ("music: none", s.Show ());
			SoundManager.Instance.playBGM (SoundManager.BGM_INDEX.MENU);
			Assert.Contains ("music: bgm_menu\n", s.Show ());
		}
	}

	[Fact]
	public void StartSavesChoicesShowsHelpOnceAndLoadsTheGame ()
	{
		using (Session s = new Session ()) {
			s.Saved (() => {
				SaveManager.SetPrefInt ("pref_key_next_stage", 2);
				SaveManager.SetPrefBool ("pref_key_style_01", true);
			});
			// The wait comes after Style so the style panel is in place; the stage and style
			// stepped to are saved as last stage 2 and last style 1 when Start is clicked.
			s.Run ("click Button StageRight", "click Button Style", "wait 1", "click Button StyleRight", "click Button Start", "wait 1");
			Assert.Equal (2, SaveManager.GetPrefInt ("pref_key_last_stage", 0));
			Assert.Equal (1, SaveManager.GetPrefInt ("pref_key_last_style", 0));
			string shown = s.Show ();
			Assert.Contains ("scene: MainMenu", shown);
			// The first start opens a help dialog, and the game loads only after HelpOk, behind a
			// blackout fade of about one second.
			Assert.Contains ("Button HelpOk", shown);
			s.Run ("click Button HelpOk", "wait 0.2");
			Assert.Contains ("sprite Panel BlackOut: blackout", s.Show ());
			s.Run ("wait 1");
			Assert.Contains ("scene: GameBase", s.Show ());
			Assert.True (SaveManager.GetPrefBool ("pref_help", false));
			s.Restart ();
			// pref_help is now saved, so after a restart Start skips help and goes straight to the
			// blackout.
			s.Run ("click Button Start", "wait 0.2");
			shown = s.Show ();
			Assert.DoesNotContain ("Button HelpOk", shown);
			Assert.Contains ("sprite Panel BlackOut: blackout", shown);
			s.Run ("wait 1");
			Assert.Contains ("scene: GameBase", s.Show ());
		}
	}

	[Fact]
	public void ReturnAndEscapeGoToTitleUnlessADialogIsUp ()
	{
		using (Session s = new Session ()) {
			// Escape is ignored while the not enough coins message is open.
			s.Run ("click Button Shop", "wait 1", "click Button Jack", "wait 0.5", "key escape", "wait 1");
			Assert.Contains ("label Label SimpleMsg", s.Show ());
			s.Run ("click Button SimpleOk", "wait 0.5", "key escape", "wait 1");
			Assert.Contains ("scene: Title", s.Show ());
			// Leaving for the title also removes the object tagged RootController.
			Assert.Null (GameObject.FindWithTag ("RootController"));
			s.Restart ();
			s.Run ("click Button Return", "wait 1");
			Assert.Contains ("scene: Title", s.Show ());
		}
	}

	[Fact]
	public void MenuCharacterTurnsByDragAndPlaysItsStyleAttack ()
	{
		using (Session s = new Session ()) {
			s.Run ("touch 500 300", "drag 400 300", "lift");
			// Dragging 100 px left gives facing 50, and a later 20 px right drag gives 40, so each
			// pixel turns half a unit against the drag direction.
			Assert.Contains (" facing 50 ", s.Show ());
			s.Run ("touch 500 300", "drag 520 300", "lift");
			Assert.Contains (" facing 40 ", s.Show ());
			s.Saved (() => {
				SaveManager.SetPrefBool ("pref_key_style_04", true);
				SaveManager.SetPrefInt ("pref_key_last_style", 4);
			});
			// Style 04 is saved as the last used style and owned, and the character then switches
			// between fighting_idle and its combo_punch_1 attack.
			Assert.Contains ("playing fighting_idle", s.Show ());
			s.Run ("wait 1.2");
			Assert.Contains ("playing combo_punch_1", s.Show ());
			// The waits test that cycle: the punch shows after 1.2 s, idle is back 0.6 s later,
			// and the punch plays again 1.8 s after that.
			s.Run ("wait 0.6");
			Assert.Contains ("playing fighting_idle", s.Show ());
			s.Run ("wait 1.8");
			Assert.Contains ("playing combo_punch_1", s.Show ());
		}
	}
}
