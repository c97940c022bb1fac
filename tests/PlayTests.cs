/*
 * Plays the game end to end through a Game harness that starts the scene, optionally with a setup
 * action, a data directory and a server address, and shuts it down when its using block ends. Each
 * test drives play with Player taps, key presses and simulated waits. It reads the screen back
 * through Game.Line, which finds a shown line by its prefix and gives null when none is shown.
 * Side effects are checked in recorded collections: GameAnalytics.events, game.Printed,
 * Phone.scheduledNotifications and AdsManager's multiplier. Passing a saved dataDir to a new Game
 * relaunches on the saved state, and the save and cache tests depend on this.
 */
using System;
using System.Linq;
using GameAnalyticsSDK;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The game played through the scene the example builds.</summary>
public class PlayTests
{
	[Fact]
	public void MainMenuShowsLevelBrainWorldsHighestAndStartLabel()
	{
		// Game.Level returns a setup action, so the level is in place before the menu is first
		// drawn.
		using (new Game(beforeStart: Game.Level(12)))
			Assert.Equal("menu: level 12, Wooden Brain (lv2), Worlds Highest Level: 100, start: Next Level, theme: bg", Game.Line("menu: "));
	}

	[Fact]
	public void ClassicLevelsTakeTurnsByLevelAndAPassRaisesAndSavesTheLevel()
	{
		string dataDir;
		using (var game = new Game(beforeStart: Game.Level(4)))
		{
			dataDir = game.dataDir;
			// One hint per play, in this order, so levels 4 to 7 each show a different kind of
			// puzzle.
			var hints = new[] { "Find the Extra Card", "Numerical Order", "How many", "Call me maybe" };
			foreach (var hint in hints) Assert.Contains(hint, Game.PlayLevel());
			Assert.StartsWith("menu: level 8,", Game.Line("menu: "));
			Assert.Equal(4, GameAnalytics.events.Count(e => e.StartsWith("progression Complete")));
		}
		// This relaunch on the same data directory has no setup, so level 8 can only come from the
		// saved progress.
		using (new Game(dataDir))
			Assert.StartsWith("menu: level 8,", Game.Line("menu: "));
	}

	[Fact]
	public void AWrongAnswerFailsTheLevelAndCountsAFailure()
	{
		using (new Game(beforeStart: Game.Level(5)))
		{
			// PlayLevel(false) gives a wrong answer and returns the play's text, which ends with
			// the last hint shown.
			Assert.EndsWith("-> hint: FAILED!", Game.PlayLevel(false));
			// A failure leaves the level where it was, and the analytics event carries level 5
			// with a count of 1.
			Assert.StartsWith("menu: level 5,", Game.Line("menu: "));
			Assert.Contains("design FailedLevel:5 1", GameAnalytics.events);
		}
	}

	[Fact]
	public void TheCalculatorChecksEachDigitInOrder()
	{
		using (new Game(beforeStart: Game.Level(3)))
		{
			Player.Tap("StartGame");
			Player.Wait(0.2f);
			// The single piece holds the number as comma-separated digits, and removing the commas
			// gives the keys to press in order.
			var digits = Game.Pieces().Single().Value.Replace(",", string.Empty);
			Player.Tap("GameStage");
			Player.Wait(2f);
			Player.Tap("Calc" + digits[0]);
			Player.Wait(0.2f);
			Assert.Equal("calculator: " + digits[0], Game.Line("calculator: "));
			// Adding one modulo 10 always gives a wrong digit, for example '9' becomes 0, so the
			// level fails at the second key before the number is complete.
			Player.Tap("Calc" + (digits[1] - '0' + 1) % 10);
			Player.Wait(0.5f);
			Assert.Equal("hint: FAILED!", Game.Line("hint: "));
		}
	}

	[Fact]
	public void ExtremeModeUnlocksAtLevel25AndRunsOnATimerThatGrowsWithEachPass()
	{
		// The ExtremeMode flag is cleared so that passing into level 25 offers the mode again.
		using (new Game(beforeStart: () => { Game.Level(24, 12)(); PlayerPrefs.SetInt("ExtremeMode", 0); }))
		{
			Game.PlayLevel();
			Assert.StartsWith("confirm: Extreme Mode!", Game.Line("confirm: "));
			Player.Tap("ConfirmYes");
			// After confirming, the menu shows the extreme label, its own best level, a continue
			// point and the extreme background, and the switch button appears.
			Assert.Equal("menu: level 12, Extreme (lv2), Worlds Highest Level: 20, start: Continue from Level 7, theme: extremeBG", Game.Line("menu: "));
			Assert.Contains("SwitchMode", Game.Line("buttons: "));

			Assert.EndsWith("-> hint: LEVEL PASSED!", Game.PlayLevel());
			Assert.EndsWith("-> hint: LEVEL PASSED!", Game.PlayLevel());
			// 10 s, less the first level's play, plus 5 s for its pass: the timer carried over.
			Assert.InRange(float.Parse(Game.timerAtLook.Split(' ').Last()), 10.5f, 12f);

			// A wrong answer in extreme mode ends the run with GAME OVER, and the continue point
			// stays at level 7.
			Assert.EndsWith("-> hint: GAME OVER!", Game.PlayLevel(false));
			Assert.Contains("start: Continue from Level 7", Game.Line("menu: "));
		}
	}

	[Fact]
	public void ExtremeRunEndsWhenTheTimeRunsOut()
	{
		using (new Game(beforeStart: Game.Level(25, 9)))
		{
			Player.Tap("SwitchMode");
			Player.Tap("StartGame");
			// The timer still shows at 9.5 s and the run is over by 10.5 s, which fits the 10 s
			// starting time counted at the earlier check.
			Player.Wait(9.5f);
			Assert.NotNull(Game.Line("timer: "));
			Player.Wait(1f);
			Assert.Equal("hint: GAME OVER!", Game.Line("hint: "));
			Player.Wait(1f);
			Assert.Null(Game.Line("timer: "));
			Assert.Contains("start: Continue from Level 4", Game.Line("menu: "));
		}
	}

	[Fact]
	public void LeaderboardScoresComeIntoTheMenuAndLevelUpsAreSubmitted()
	{
		// A score of 30 submitted before launch is read back into the menu as both the level and
		// the world best.
		using (var game = new Game(beforeStart: () => PlayGameServices.submitScore("YOUR_CLASSIC_LEADERBOARD_ID", 30, string.Empty)))
		{
			Assert.StartsWith("menu: level 30, Stone Brain (lv4), Worlds Highest Level: 30,", Game.Line("menu: "));
			Game.PlayLevel();
			// The pass to level 31 submits the new best and unlocks the 100 achievement but not
			// the 150 one.
			Assert.Contains("new best on YOUR_CLASSIC_LEADERBOARD_ID: 31", game.Printed);
			Assert.Contains("achievement unlocked: YOUR_BRAIN_ACHIEVEMENT_ID_100", game.Printed);
			Assert.DoesNotContain("YOUR_BRAIN_ACHIEVEMENT_ID_150", game.Printed);
			Player.Tap("ShowRank");
			Assert.Contains("leaderboard YOUR_CLASSIC_LEADERBOARD_ID: 1. Player 31", game.Printed);
			Assert.Contains("Worlds Highest Level: 31", Game.Line("menu: "));
		}
	}

	[Fact]
	public void SharingAtLevel40AndFromTheMenuOpensTheShareDialogAndSpacesAdsFurther()
	{
		using (var game = new Game(beforeStart: Game.Level(39)))
		{
			Game.PlayLevel();
			// The pass into level 40 brings up a confirm dialog with a share button.
			Assert.StartsWith("confirm: Level 40 / You have a Iron Brain", Game.Line("confirm: "));
			Assert.Contains("ShareToFacebook", Game.Line("buttons: "));
			Player.Tap("ShareToFacebook");
			Assert.Contains("share dialog: title=Level 40", game.Printed);
			// Each share adds one to the interstitial multiplier, so sharing from the menu
			// afterwards makes it 3.
			Assert.Equal(2, AdsManager.numGamesShowIntestitialAdMultiplier);
			Assert.Null(Game.Line("confirm: "));

			Player.Tap("ShowFacebookShare");
			Player.Tap("ShareToFacebook");
			Assert.Equal(3, AdsManager.numGamesShowIntestitialAdMultiplier);
		}
	}

	[Fact]
	public void FacebookLoginAsksReadThenPublishThenSendsThePlayerToAnalytics()
	{
		using (var game = new Game())
		{
			// Read permissions are asked before publish permissions, and the last two analytics
			// events are the player's gender and id.
			Player.Tap("Login");
			Assert.Contains("read permissions: email, user_friends", game.Printed);
			Assert.Contains("publish permissions: publish_actions", game.Printed);
			Assert.Equal(new[] { "gender Female", "facebook id 100001" }, GameAnalytics.events.Skip(GameAnalytics.events.Count - 2));

			GameFacebook.instance.PostScoreToWall(9, "nine");
			Assert.Contains("POST me/feed: link=", game.Printed);
			// Posting a score to the wall also raises the multiplier.
			Assert.Equal(2, AdsManager.numGamesShowIntestitialAdMultiplier);

			// Logging out ends the session and empties the saved FacebookID.
			Player.Tap("Logout");
			Assert.False(FacebookCombo.isSessionValid());
			Assert.Equal(string.Empty, PlayerPrefs.GetString("FacebookID"));
		}
	}

	[Fact]
	public void ScoreSavedWhileLoggedOutIsPostedAfterLogin()
	{
		using (var game = new Game())
		{
			// The saved score is printed as posted within this session, with no tap on Login.
			GameFacebook.instance.SaveScore(7);
			Assert.Contains("score posted: 7", game.Printed);
		}
	}

	[Fact]
	public void BannerAtStartAndAnInterstitialAfterTheSetPlaysTimesTheMultiplier()
	{
		// The multiplier is set before launch, so the ad spacing under test is the one for a
		// multiplier of 2.
		using (var game = new Game(beforeStart: () => AdsManager.numGamesShowIntestitialAdMultiplier = 2))
		{
			Assert.Contains("banner YOUR_ADMOB_BANNER_AD_ID_ANDROID (320x50) shown at the Bottom", game.Printed);
			// The check runs before each play, so no interstitial appears during the first 18
			// plays, and one does after the 19th.
			for (int plays = 1; plays <= 19; plays++)
			{
				Assert.DoesNotContain("interstitial ad", game.Printed);
				Player.Tap("StartGame");
				Player.Wait(0.1f);
				Player.Tap("DoDebugWin");
				Player.Wait(1.5f);
			}
			Assert.Contains("[chartboost] interstitial ad shown", game.Printed);
		}
	}

	[Fact]
	public void ModeSwitchForcesAnInterstitialButNeverWithinTheGapAndAdMobFollowsChartboost()
	{
		// Taps fall at about 0 s, 1.1 s, 41.1 s and 47.2 s. The first forces a Chartboost ad, the
		// third is too close to get an AdMob ad, and the fourth gets one.
		using (var game = new Game(beforeStart: Game.Level(25)))
		{
			Player.Tap("SwitchMode");
			Player.Wait(1.1f);
			Assert.Contains("[chartboost] interstitial ad shown", game.Printed);
			Player.Tap("SwitchMode");
			Player.Wait(40f);
			Player.Tap("SwitchMode");
			Player.Wait(1.1f);
			Assert.DoesNotContain("[admob] interstitial", game.Printed);
			Player.Wait(5f);
			Player.Tap("SwitchMode");
			Player.Wait(1.1f);
			Assert.Contains("[admob] interstitial ad YOUR_ADMOB_INTERSTITIAL_AD_ID_ANDROID shown", game.Printed);
		}
	}

	[Fact]
	public void HouseAdsFollowTheOneOffAndRepeatRulesAndFallBackToTheCache()
	{
		// Each Game here reads house ads from the server at server.url, and a reused dataDir holds
		// the cached image between launches.
		using (var server = new ServerStandIn())
		{
			string dataDir;
			using (var game = new Game(server: server.url))
			{
				dataDir = game.dataDir;
				Assert.Equal("house ad: image 320x480", Game.Line("house ad: "));
				// Yes opens the store page, reports the click to the server, closes the ad and
				// leaves the image in the data directory.
				Player.Tap("OnYesButtonClick");
				Assert.Contains("[open url] https://play.example.com/store/apps/details?id=com.example.tiletwister", game.Printed);
				Assert.True(server.Served("posthouseadclicked?house_ads_id=1&ok_clicked=1"));
				Assert.Null(Game.Line("house ad: "));
				Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataDir, "word_garden_portrait.png")));
			}
			// Once it has been answered, this one-off ad is not shown again on a relaunch.
			using (new Game(dataDir, server.url))
				Assert.Null(Game.Line("house ad: "));
			// A download that fails is not cached as the image: the ad waits for a later launch.
			using (var broken = new ServerStandIn("tile_twister_portrait.png"))
			{
				string brokenDataDir;
				using (var game = new Game(server: broken.url))
				{
					brokenDataDir = game.dataDir;
					Assert.Null(Game.Line("house ad: "));
					Assert.False(System.IO.File.Exists(System.IO.Path.Combine(brokenDataDir, "tile_twister_portrait.png")));
				}
				// On a later launch against the working server, the image downloads and the ad is
				// shown.
				using (new Game(brokenDataDir, server.url))
					Assert.Equal("house ad: image 320x480", Game.Line("house ad: "));
			}
			// With the server gone, the first relaunch shows nothing and the next one logs the
			// fetch error but shows the ad from the cache.
			server.Dispose();
			using (new Game(dataDir, server.url))
				Assert.Null(Game.Line("house ad: "));
			using (var game = new Game(dataDir, server.url))
			{
				Assert.Contains("GetHouseAdsInfo Error", game.Printed);
				Assert.Equal("house ad: image 320x480", Game.Line("house ad: "));
				// No still reports the click, and when that report fails the error is logged and
				// the ad closes all the same.
				Player.Tap("OnNoButtonClick");
				Player.Wait(0.1f);
				Assert.Contains("PostHouseAdsClicked Error", game.Printed);
				Assert.Null(Game.Line("house ad: "));
			}
		}
	}

	[Fact]
	public void ReviewIsAskedAtLevel50AndOnTheScheduledLaunch()
	{
		// Level 49 gives no prompt on launch, but the pass into level 50 does.
		using (var game = new Game(beforeStart: Game.Level(49)))
		{
			Assert.DoesNotContain("[review prompt]", game.Printed);
			Game.PlayLevel();
			Assert.Contains("[review prompt]", game.Printed);
		}
		// A saved LaunchCount of 4 is enough to prompt on this launch.
		using (var game = new Game(beforeStart: () => PlayerPrefs.SetInt("LaunchCount", 4)))
			Assert.Contains("[review prompt]", game.Printed);
	}

	[Fact]
	public void EscapeOnceShowsAToastTwiceQuitsAndLeavingSchedulesReminders()
	{
		using (var game = new Game())
		{
			// Pausing schedules seven reminders, all for hour 20.
			Engine.Pause(true);
			Assert.Equal(7, Phone.scheduledNotifications.Count);
			Assert.All(Phone.scheduledNotifications, n => Assert.Equal(20, n.Key.Hour));
			Player.Wait(5.5f);
			// The first Escape only shows a toast. A second Escape four seconds later quits.
			Player.Key(KeyCode.Escape);
			Assert.Contains("[toast] press again to quit", game.Printed);
			Assert.False(Engine.quitRequested);
			Player.Wait(4f);
			Player.Key(KeyCode.Escape);
			Assert.True(Engine.quitRequested);
			// Quitting leaves exactly seven reminders, each on a different date.
			Assert.Equal(7, Phone.scheduledNotifications.Count);
			Assert.Equal(7, Phone.scheduledNotifications.Select(n => n.Key.Date).Distinct().Count());
		}
	}

	[Fact]
	public void ConfirmDialogsShowTheirButtonsRunTheCallbackAndCountDown()
	{
		using (new Game())
		{
			bool called = false;
			// ConfirmButton.Yes shows both Yes and No. No closes the dialog without running the
			// callback, and Yes runs it.
			UIConfirm.Show("Title", "Sub", () => called = true, ConfirmButton.Yes);
			Assert.Equal("confirm: Title / Sub", Game.Line("confirm: "));
			Assert.Contains("ConfirmYes ConfirmNo", Game.Line("buttons: "));
			Player.Tap("ConfirmNo");
			Assert.False(called);
			Assert.Null(Game.Line("confirm: "));
			UIConfirm.Show("Title", "Sub", () => called = true, ConfirmButton.Yes);
			Player.Tap("ConfirmYes");
			Assert.True(called);

			// Connect sets the connect sprite. With no button argument the dialog falls back to
			// share and adds a line about seeing fewer ads.
			UIConfirm.Show("Title", "Sub", null, ConfirmButton.Connect);
			Assert.Equal("btn_connect", UIConfirm.instance.fbButtonSprite.spriteName);
			UIConfirm.Show("Title", "Sub", null);
			Assert.Equal("btn_share", UIConfirm.instance.fbButtonSprite.spriteName);
			Assert.Equal("confirm: Title / Sub / Share to see fewer ads", Game.Line("confirm: "));

			// With a count of 2 the loading text starts with two dots and loses one each second.
			// At zero it shows the failure with a red countdown from 3, a Yes button, and then
			// closes.
			UIConfirm.ShowLoading("Saving", "Please wait", 2);
			Assert.Equal("confirm: Saving / Please wait..", Game.Line("confirm: "));
			Player.Wait(1.05f);
			Assert.Equal("confirm: Saving / Please wait.", Game.Line("confirm: "));
			Player.Wait(1.1f);
			Assert.Equal("confirm: Saving / Please wait failed. [FF0000](3)[-]", Game.Line("confirm: "));
			Assert.Contains("ConfirmYes", Game.Line("buttons: "));
			Player.Wait(3.2f);
			Assert.Null(Game.Line("confirm: "));
		}
	}

	[Fact]
	public void ShowGameOverClearsTheStageAndACalculatorKeyAnswersByItsName()
	{
		using (new Game(beforeStart: Game.Level(2)))
		{
			Player.Tap("StartGame");
			Player.Wait(0.2f);
			var look = Game.Pieces();
			Player.Tap("GameStage");
			Player.Wait(0.5f);
			// Answer returns the names of the calculator buttons to press, and removing "Calc"
			// leaves the digit that names the new object.
			var answer = Game.Answer(Game.Line("hint: "), look, true).Single().Replace("Calc", string.Empty);
			Player.Wait(1.5f);
			// CalcAnswer answers with its object's name, so the new object passes the level with
			// no tap.
			new GameObject(answer).AddComponent<CalcAnswer>().Answer();
			Player.Wait(0.5f);
			Assert.Equal("hint: LEVEL PASSED!", Game.Line("hint: "));
			Player.Wait(1f);

			Player.Tap("StartGame");
			Player.Wait(0.2f);
			Assert.NotEmpty(Game.Pieces());
			// ShowGameOver in the middle of a level clears the pieces and shows "Game Over", and
			// the level stays at 3.
			GameManager.instance.ShowGameOver();
			Player.Wait(0.2f);
			Assert.Equal("hint: Game Over", Game.Line("hint: "));
			Assert.Empty(Game.Pieces());
			Assert.StartsWith("menu: level 3,", Game.Line("menu: "));
		}
	}
}
