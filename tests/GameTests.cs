/*
 * Each test plays part of the game by feeding command lines to Host.Run, then reads the outcome
 * from the loaded scene through Host.Find, from PlayerPrefs, QualitySettings and Time, and from
 * RayCastController.Coins. The constructor empties PlayerPrefs before every test. Loading a scene
 * clears the previous scene's objects, coroutines and Invoke calls. Static values outside that,
 * such as Time.timeScale, the quality level and the engine clock, carry from one test to the next.
 * A wait is turned into whole frames of 1/30 s, so every time checked is a count of frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the game through the example's scenes and commands, as a player would. One class, so the
/// tests, which share the engine's state, run one at a time.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts with no stored prefs and
	/// PlayerPrefs.txt rewritten empty, as the first-launch test needs.
	/// </summary>
	public GameTests()
	{
		PlayerPrefs.DeleteAll();
	}

	static void Run(params string[] lines)
	{
		foreach (var line in lines)
			Host.Run(line);
	}

	/// <summary>
	/// A name not in the loaded scene makes Find return null and this throws, so a mistyped name
	/// fails the test instead of reading as hidden.
	/// </summary>
	static bool Shown(string name) => Host.Find(name).activeInHierarchy;
	/// <summary>
	/// Keeps the order of the names given, so an expected array must list the shown names in that
	/// same order.
	/// </summary>
	static string[] ShownOf(params string[] names) => names.Where(Shown).ToArray();
	static string TextOf(string name) => Host.Find(name).GetComponent<Text>().text;
	static HudCameraScript Hud() => Host.Find("HudCamera").GetComponent<HudCameraScript>();

	[Fact]
	public void SettingsPanelOpensOnTheFirstLaunchOnly()
	{
		Run("scene Main Menu");
		Assert.True(Shown("settingpannel"));
		Run("scene Main Menu");
		Assert.False(Shown("settingpannel"));
	}

	[Fact]
	public void QualityChoiceIsShownStoredAndReappliedOnTheNextLaunch()
	{
		Run("scene Main Menu");
		// Each tuple is the method to call, the one image that must then be shown, the quality
		// level it sets and the code it stores: QualityMedium shows mediumimage, sets level 3 and
		// stores 1.
		foreach (var (button, image, level, code) in new[] { ("QualityMedium", "mediumimage", 3, 1), ("QualityLow", "lowimage", 2, 2), ("QualityHigh", "highimage", 6, 0) }) {
			Run("call " + button);
			Assert.Equal(new[] { image }, ShownOf("lowimage", "mediumimage", "highimage"));
			Assert.Equal(level, QualitySettings.GetQualityLevel());
			Assert.Equal(code, PlayerPrefs.GetInt("quality"));
		}
		Run("call QualityLow");
		// With the level reset to 0, the 2 read after the reload can only come from the stored
		// code 2.
		QualitySettings.SetQualityLevel(0);
		Run("scene Main Menu");
		Assert.Equal(new[] { "lowimage" }, ShownOf("lowimage", "mediumimage", "highimage"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void StoredQualityOutsideTheCodesChangesNothing()
	{
		// None of the quality buttons sets level 4, so still reading 4 shows that the stored code
		// 5 was ignored.
		QualitySettings.SetQualityLevel(4);
		Run("pref quality 5", "scene Main Menu");
		Assert.Empty(ShownOf("lowimage", "mediumimage", "highimage"));
		Assert.Equal(4, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void SettingsOpenAndClose()
	{
		Run("pref settingpannel 1", "scene Main Menu", "call settingButton");
		Assert.True(Shown("settingpannel"));
		Run("call settingcross");
		Assert.False(Shown("settingpannel"));
	}

	[Fact]
	public void VehicleBreaksDownOnAnObstacleOnly()
	{
		// At z = 50 the truck is 25 from the obstacle at z = 25, more than the half-sizes 4/2 +
		// 2/2 = 3, so no collision; at (200, 2, 25) the boxes overlap on every axis.
		Run("pref Level 2", "scene GamePlay", "move Truck1 200 0.5 50");
		Assert.False(Shown("BreakDown1"));
		Run("move Truck1 200 2 25");
		Assert.True(Shown("BreakDown1"));
	}

	[Fact]
	public void LevelStartPlacesTheVehicleShowsItsParkingPointAndHelp()
	{
		// The waits of 2.1, 1 and 4 seconds run 63, 30 and 120 frames, checking first the release
		// of the frozen truck, then the first help panel hiding, then the rest.
		Run("pref Level 1", "scene GamePlay");
		var truck = Host.Find("Truck1");
		Assert.Equal(100, truck.transform.position.x);
		Assert.Equal(new[] { "Truck1" }, ShownOf("Truck1", "Truck2", "Truck3", "Truck4"));
		Assert.Equal(new[] { "Parking1" }, Enumerable.Range(1, 30).Select(i => "Parking" + i).Where(Shown));
		Assert.Equal(200, Hud().mytime, 0);
		Assert.Equal(new[] { "help", "racehelp", "brakehelp", "tilthelp" }, ShownOf("help", "racehelp", "brakehelp", "tilthelp"));
		Assert.Equal(RigidbodyConstraints.FreezeAll, truck.GetComponent<Rigidbody>().constraints);
		Run("wait 2.1");
		Assert.Equal(RigidbodyConstraints.None, truck.GetComponent<Rigidbody>().constraints);
		Run("wait 1");
		Assert.Equal(new[] { "racehelp", "brakehelp", "tilthelp" }, ShownOf("help", "racehelp", "brakehelp", "tilthelp"));
		Run("wait 4");
		Assert.Empty(ShownOf("help", "racehelp", "brakehelp", "tilthelp"));
	}

	[Fact]
	public void VehicleOneToFourPicksThatTruckAndAnotherValueKeepsTruck()
	{
		// The value 7 lies outside 1 to 4 and must fall back to Truck1; level 3 spawns at x = 300.
		foreach (var (vehicle, truck) in new[] { (1, "Truck1"), (2, "Truck2"), (3, "Truck3"), (4, "Truck4"), (7, "Truck1") }) {
			Run("pref Vehicle " + vehicle, "pref Level 3", "scene GamePlay");
			Assert.Equal(new[] { truck }, ShownOf("Truck1", "Truck2", "Truck3", "Truck4"));
			Assert.Equal(300, Host.Find(truck).transform.position.x);
		}
	}

	[Fact]
	public void EachPlaceHelpShowsOnItsLevelsAndHidesAfterThreeSeconds()
	{
		var helps = new[] { "schoolhelp", "officehelp", "homehelp", "hospitalhelp", "dinnerhelp" };
		// Level 8 expects no place help, hence the empty entry that the Where drops; every other
		// listed level shows one help that must be gone after 90 frames.
		foreach (var (level, help) in new[] { (8, ""), (15, "schoolhelp"), (16, "officehelp"), (21, "homehelp"), (22, "hospitalhelp"), (30, "dinnerhelp") }) {
			Run("pref Level " + level, "scene GamePlay");
			Assert.Equal(new[] { help }.Where(h => h != ""), ShownOf(helps));
			Run("wait 3");
			Assert.Empty(ShownOf(helps));
		}
	}

	[Fact]
	public void TimerCountsDownFromTheLevelTime()
	{
		Run("pref Level 5", "scene GamePlay", "wait 1");
		Assert.Equal(" 3:48", TextOf("timeText"));
		Assert.Equal(150, Hud().earning);
	}

	[Fact]
	public void TimeLeftSetsTheTimerTextAndTheEarning()
	{
		Run("pref Level 1", "scene GamePlay", "wait 110");
		Assert.Equal(" 1:29", TextOf("timeText"));
		Assert.Equal(120, Hud().earning);
		Run("wait 50");
		Assert.Equal(" 39 Sec", TextOf("timeText"));
		Assert.Equal(90, Hud().earning);
	}

	[Fact]
	public void TimeUpShowsTheTimeUpResults()
	{
		// The 205-second wait runs past the timer, so the HUD moves to Game Over within it.
		Run("pref Level 4", "scene GamePlay", "wait 205");
		Assert.Equal("Game Over", Application.loadedLevelName);
		Assert.Equal(new[] { "timeUp", "coinstext", "coinsprite" }, ShownOf("timeUp", "crash", "levelComplete", "coinstext", "coinsprite"));
		Assert.Equal(" 0 Sec", TextOf("timeTxt"));
		Assert.Equal(" $ 0", TextOf("earningTxt"));
		Assert.Equal("0", TextOf("coinstext"));
	}

	[Fact]
	public void CrashShowsTheCrashResults()
	{
		// The crash is raised by calling gameOverFunction directly; the 0.1 s wait gives 3 frames
		// for Game Over to load.
		Run("pref Level 1", "scene GamePlay", "wait 1", "call gameOverFunction", "wait 0.1");
		Assert.Equal(new[] { "crash" }, ShownOf("timeUp", "crash", "levelComplete", "coinstext", "coinsprite"));
		Assert.Equal(" 0 Sec", TextOf("timeTxt"));
		Assert.Equal(" $ 0", TextOf("earningTxt"));
		Assert.Equal("Crash", PlayerPrefs.GetString("GameOver"));
	}

	[Fact]
	public void CoinsAreCountedAndTheParkingPointCompletesTheLevel()
	{
		// Truck1 passes over Coin4-1 at (400, 0, 20), Coin4-2 at z = 30 and Parking4 at z = 50;
		// the downward ray counts a coin and hides it, so each is counted once. TotalEarning of
		// 100 plus an earning of 150 gives 250, and UnlockedLevel moves from 4 to 5.
		Run("pref Level 4", "pref UnlockedLevel 4", "pref TotalEarning 100", "scene GamePlay", "move Truck1 400 2 20");
		Assert.Equal(1, RayCastController.Coins);
		Assert.False(Shown("Coin4-1"));
		Run("move Truck1 400 2 30", "move Truck1 400 2 50", "wait 0.1");
		Assert.Equal("Game Over", Application.loadedLevelName);
		Assert.Equal(new[] { "levelComplete", "nextButton", "coinstext" }, ShownOf("timeUp", "crash", "levelComplete", "nextButton", "coinstext"));
		Assert.Equal(" 199 Sec", TextOf("timeTxt"));
		Assert.Equal(" $ 250", TextOf("earningTxt"));
		Assert.Equal("2", TextOf("coinstext"));
		Assert.Equal(250, PlayerPrefs.GetInt("TotalEarning"));
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevel"));
	}

	[Fact]
	public void ReplayingAnEarlierLevelUnlocksNothing()
	{
		// Level 2 is below the unlocked 5, so finishing it must leave UnlockedLevel at 5.
		Run("pref UnlockedLevel 5", "pref Level 2", "pref GameOver LevelComplete", "scene Game Over");
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevel"));
	}

	[Fact]
	public void LevelThirtyHasNoNextLevelOnSkipOrComplete()
	{
		Run("pref Level 30", "pref UnlockedLevel 30", "pref GameOver LevelSkipped", "scene Game Over");
		Assert.Empty(ShownOf("levelSkippedDialog", "NextButtonSkip"));
		Assert.Equal(30, PlayerPrefs.GetInt("UnlockedLevel"));
		// With RateUs 1 no rate prompt comes, so the completed last level shows its result with no
		// next button.
		Run("pref RateUs 1", "pref GameOver LevelComplete", "scene Game Over");
		Assert.Equal(new[] { "levelComplete" }, ShownOf("levelComplete", "nextButton"));
	}

	[Fact]
	public void PauseStopsTheTimerAndRestartOrMainMenuLeave()
	{
		Run("pref Level 1", "scene GamePlay", "call PauseBtnFun");
		var paused = Hud().mytime;
		Run("wait 1");
		Assert.Equal(paused, Hud().mytime);
		Assert.True(Shown("pauseMenu"));
		Run("call ResumeFun", "wait 1");
		// The timer must fall by nearly a full second after resuming; 0.9 leaves room for sums of
		// float frame times.
		Assert.True(Hud().mytime < paused - 0.9f);
		Assert.False(Shown("pauseMenu"));
		Run("call PauseBtnFun", "call RestartFun", "wait 1.9");
		Assert.True(Shown("Loading"));
		Run("wait 0.2");
		Assert.False(Shown("Loading"));
		// A timer above 199 after 2.1 s means Restart loaded the level afresh at its 200 seconds.
		Assert.True(Hud().mytime > 199);
		Run("call PauseBtnFun", "call MainMenuFun");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		// Time.timeScale is static and scales every Frame's clock, so this check also keeps a
		// changed value from slowing later tests.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SkipDialogStopsTheTimerAndYesSkipsTheLevel()
	{
		Run("pref Level 5", "pref UnlockedLevel 5", "pref Earning 150", "pref TotalEarning 250", "scene GamePlay", "call skipLevelButtonClick");
		var paused = Hud().mytime;
		Run("wait 1");
		Assert.Equal(paused, Hud().mytime);
		Assert.True(Shown("SkipLevelDialog"));
		Run("call skipLevelNoButton", "wait 1");
		Assert.True(Hud().mytime < paused - 0.9f);
		Assert.False(Shown("SkipLevelDialog"));
		Run("call skipLevelButtonClick", "call skipLevelyesButton", "wait 0.1");
		Assert.Equal(new[] { "levelSkippedDialog", "NextButtonSkip" }, ShownOf("levelSkippedDialog", "NextButtonSkip", "restartButton", "buttons"));
		Assert.Equal("You Have Skip Level No 5", TextOf("skippedLevelText"));
		// Skipping level 5 raises UnlockedLevel from 5 to 6 while TotalEarning stays at 250, with
		// the stored Earning of 150 not added.
		Assert.Equal(6, PlayerPrefs.GetInt("UnlockedLevel"));
		Assert.Equal(250, PlayerPrefs.GetInt("TotalEarning"));
	}

	[Fact]
	public void RatePromptHidesTheResultsUntilItIsAnswered()
	{
		var results = new[] { "levelComplete", "nextButton", "restartButton", "timeTxt" };
		// Output is captured because OpenURL here only writes the address to the console.
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		Run("pref Level 3", "pref GameOver LevelComplete", "scene Game Over");
		Assert.True(Shown("dialog"));
		Assert.Empty(ShownOf(results));
		Run("call dialognobutton");
		Assert.Equal(results, ShownOf(results.Append("dialog").ToArray()));
		// Each answer is checked on a fresh Game Over load, since the previous answer hid the
		// prompt.
		Run("scene Game Over", "call dialogyesbutton");
		Assert.True(Shown("rateusnew"));
		Run("call rateuslater");
		Assert.Equal(results, ShownOf(results.Append("rateusnew").ToArray()));
		Assert.Equal(0, PlayerPrefs.GetInt("RateUs"));
		Run("scene Game Over", "call dialogyesbutton", "call rateusnesnow");
		Assert.Equal(results, ShownOf(results.Append("rateusnew").ToArray()));
		Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
		Assert.Contains("OpenURL market://details?id=", output.ToString());
		Console.SetOut(console);
	}

	[Fact]
	public void RatePromptComesOnlyOnEveryThirdLevelWhileNotRated()
	{
		// Each tuple is the level, the stored RateUs and whether the prompt must show; the next
		// button must show exactly when the prompt does not.
		foreach (var (level, rated, prompt) in new[] { (6, 0, true), (4, 0, false), (6, 1, false) }) {
			Run("pref Level " + level, "pref RateUs " + rated, "pref GameOver LevelComplete", "scene Game Over");
			Assert.Equal(prompt, Shown("dialog"));
			Assert.Equal(!prompt, Shown("nextButton"));
		}
	}

	[Fact]
	public void GameOverButtonsRestartGoToMenuAndNextLevel()
	{
		// Restart keeps Level 4 and still shows loading at 1.9 s; GamePlay is loaded by 2.1 s.
		Run("pref Level 4", "pref GameOver Crash", "scene Game Over", "call Restart", "wait 1.9");
		Assert.True(Shown("loading"));
		Run("wait 0.2");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("Level"));
		Run("scene Game Over", "call MainMenu");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Run("pref GameOver LevelComplete", "scene Game Over", "call NextButton", "wait 2.1");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(5, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void NextStopsAtLevelThirty()
	{
		Run("pref Level 30", "pref GameOver LevelComplete", "scene Game Over", "call dialognobutton");
		Assert.True(Shown("nextButton"));
		// Neither calling NextButton nor tapping its place at (400, 100) may move past level 30.
		Run("call NextButton", "wait 2.1", "tap 400 100");
		Assert.Equal("Game Over", Application.loadedLevelName);
		Assert.Equal(30, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void TappedGameOverButtonsDoWhatTheirButtonsDo()
	{
		// Taps at x = 100, 250 and 400 on y = 100 hit the restart, main menu and next buttons that
		// the host lays out 150 apart.
		Run("pref Level 4", "pref GameOver Crash", "scene Game Over", "tap 100 100");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("Level"));
		Run("scene Game Over", "tap 250 100");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Run("pref GameOver LevelComplete", "scene Game Over", "tap 400 100");
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.Equal(5, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void AndroidKeysOnGameOverClearTheAdFlag()
	{
		// Application.platform here always gives Android; without a key the flag stays 1, and each
		// key held for one frame must clear it.
		Run("pref unityad 1", "scene Game Over", "wait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("unityad"));
		foreach (var key in new[] { "Home", "Escape", "Menu" }) {
			Run("pref unityad 1", "key " + key);
			Assert.Equal(0, PlayerPrefs.GetInt("unityad"));
		}
	}
}
