/*
 * Drives the game through Program's commands from the main menu and checks scene indexes, shown
 * objects, the time scale, PlayerPrefs progress and the logged ad, billing and leaderboard calls.
 * The constructor redirects Console to a StringWriter, clears PlayerPrefs, restores the network
 * and the quit flag, and loads scene 1, so every test starts from a fresh menu and Logged searches
 * everything printed since. Open and Play walk from menu to mode to level through button taps.
 * Waits are counted in 0.02 s frames while coroutines wait on time scaled by Time.timeScale, so
 * the same Wait covers less game time in slow motion.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game keeps statics (GameManager, Allref, PlayerPrefs, the time scale): one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the jobs of shared/jobs.md through host/, from the main menu, as a player would.
/// </summary>
public class JobTests {
	/// <summary>
	/// Collects everything written to Console, the host's printout and Debug.Log alike, for Logged
	/// to search.
	/// </summary>
	readonly StringWriter log = new StringWriter ();

	/// <summary>
	/// xUnit makes a new instance per test, so this runs before each one; PlayerPrefs, the network
	/// setting and Engine.quit are statics and would otherwise carry over from the previous test.
	/// </summary>
	public JobTests () {
		Console.SetOut (log);
		PlayerPrefs.DeleteAll ();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.quit = false;
		Program.Load (1);
	}

	static GameObject Find (string name) => Program.Find (name);
	/// <summary>
	/// Reads activeSelf, so an object counts as shown even when a hidden parent hides it.
	/// </summary>
	static bool Shown (string name) => Program.Find (name).activeSelf;
	static int SceneIndex => SceneManager.GetActiveScene ().buildIndex;
	static bool Interactable (string name) => Program.Find (name).GetComponent<Button> ().interactable;
	bool Logged (string text) => log.ToString ().Contains (text);

	/// <summary>From the main menu to the level's instruction panel (after level 1's intro camera).</summary>
	static void Open (int level, bool chained = false) {
		if (chained)
			Preferences.Instance.IsChainedOn = 1;
		Program.Tap ("Play");
		Program.Tap (chained ? "ChainMode" : "Basic");
		Program.Tap ("Level" + level);
		// Level 1 needs 2.1 s, 105 frames, to get past its intro camera; other levels need one
		// more frame, which lets the scene switch.
		Program.Wait (level == 1 ? 2.1f : 0.02f);
	}

	static void Play (int level, bool chained = false) {
		Open (level, chained);
		Program.Tap ("Play");
	}

	/// <summary>
	/// Run counts real 0.02 s frames, so at the 0.2 time scale that the finish sets, 2.1 s is only
	/// 0.42 s of scaled time.
	/// </summary>
	static void FinishAndWait (string car) {
		Program.Enter ("Finish", car);
		Program.Wait (2.1f);
	}

	[Fact]
	public void MainMenuOpens () {
		// Leaves time and audio as a paused level would, to check that loading the menu restores
		// both.
		Time.timeScale = 0;
		AudioListener.pause = true;
		Program.Load (1);
		Assert.Equal (1f, Time.timeScale);
		Assert.False (AudioListener.pause);
		Assert.True (Logged ("ConsoliAds.ShowBanner(1)") && Logged ("ConsoliAds.ShowInterstitial(0)"));
		Assert.True (Social.Active is PlayGamesPlatform && Social.localUser.authenticated);
	}

	[Fact]
	public void PlayOpensModeSelection () {
		Program.Tap ("Play");
		Assert.Equal (5, SceneIndex);
	}

	[Fact]
	public void MenuExtras () {
		Program.Tap ("MoreFun");
		Assert.True (Logged ("Application.OpenURL https://"));
		Program.Tap ("Leaderboard");
		Assert.True (Logged ("PlayGamesPlatform.ShowLeaderboardUI"));
		Program.Tap ("Exit");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void RemoveAdsAndRestoreStayUnpaid () {
		Program.Tap ("RemoveAds");
		Program.Tap ("Restore");
		Assert.True (Logged ("product 0 was not bought") && Logged ("nothing was restored"));
		Assert.True (Logged ("ConsoliAds.LogEvent(ButtonClick, MainMenu, RemoveAdsBtn, 0)"));
		Assert.Equal (0, Preferences.Instance.RemoveAds);
	}

	[Fact]
	public void ChooseMode () {
		Program.Tap ("Play");
		Program.Tap ("ChainMode");
		Assert.Equal (5, SceneIndex);
		Program.Tap ("Back");
		Assert.Equal (1, SceneIndex);
		Program.Tap ("Play");
		// The reference is taken before the tap because that tap's frame switches to scene 2 and
		// clears the old objects, after which Find would no longer see Loading.
		var loading = Find ("Loading");
		Program.Tap ("Basic");
		Assert.True (loading.activeSelf);
		Assert.Equal (2, SceneIndex);
		Assert.False (GameManager.Instance.isChainedMode);
	}

	[Fact]
	public void LevelSelect () {
		Preferences.Instance.LevelBasic = 3;
		Program.Tap ("Play");
		Program.Tap ("Basic");
		// LevelBasic 3 opens levels 1 to 3 only.
		Assert.True (Interactable ("Level3"));
		Assert.False (Interactable ("Level4"));
		Program.Tap ("Level3");
		Assert.True (Shown ("LoadScreen") && Logged ("ConsoliAds.ShowNativeAd()"));
		// The load screen and the full bar appear in the tap's frame; the scene itself switches
		// one frame later.
		Assert.Equal (1f, Find ("FillBar").GetComponent<Slider> ().value);
		Program.Wait (0.02f);
		Assert.Equal (3, SceneIndex);
		Assert.True (Shown ("Level3"));
	}

	[Fact]
	public void LevelSelectBackAndQuit () {
		Program.Tap ("Play");
		Program.Tap ("Basic");
		Program.Tap ("Quit");
		Assert.True (Engine.quit);
		// Quit only sets a flag here, so the test can go on tapping.
		Program.Tap ("Back");
		Assert.Equal (1, SceneIndex);
	}

	[Fact]
	public void LockedLevelsAndProgressFollowTheMode () {
		Preferences.Instance.LevelBasic = 5;
		Preferences.Instance.LevelChained = 2;
		// Chained level 2 loads scene 4; finishing it raises LevelChained from 2 to 3 and leaves
		// LevelBasic at 5, so each mode keeps its own progress.
		Open (2, true);
		Assert.Equal (4, SceneIndex);
		Program.Tap ("Play");
		FinishAndWait ("Car");
		Assert.Equal (3, Preferences.Instance.LevelChained);
		Assert.Equal (5, Preferences.Instance.LevelBasic);
		Program.Tap ("Menu");
		Program.Tap ("Play");
		Program.Tap ("ChainMode");
		Assert.True (Interactable ("Level3"));
		Assert.False (Interactable ("Level4"));
	}

	[Fact]
	public void LevelStart () {
		Preferences.Instance.LevelBasic = 2;
		Open (2);
		Assert.True (Shown ("Level2") && Shown ("Timer") && Shown ("Car1") && Shown ("Instruction"));
		Assert.False (Shown ("Ball1"));
		// Vector3 equality compares x, y and z, so PlayerMain must sit exactly at Spawn2's (0, 0,
		// 200).
		Assert.Equal (Find ("Spawn2").transform.position, Find ("PlayerMain").transform.position);
		Assert.Same (Find ("Car1").transform, Find ("RCCCamera").GetComponent<RCC_Camera> ().playerCar);
		Assert.Contains ("before the time runs out", Find ("InstructionText").GetComponent<Text> ().text);
		// The game is frozen while the instruction panel shows, and the in-game Play button starts
		// it.
		Assert.Equal (0f, Time.timeScale);
		Program.Tap ("Play");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Shown ("Instruction"));
	}

	[Fact]
	public void FirstLevelShowsItsIntroCameraFirst () {
		Program.Tap ("Play");
		Program.Tap ("Basic");
		Program.Tap ("Level1");
		// 0.04 s is two frames: enough to switch the scene but not to end the intro camera.
		Program.Wait (0.04f);
		Assert.True (Shown ("FirstLevelCam"));
		Assert.False (Shown ("RCCCamera") || Shown ("Instruction") || Shown ("Timer"));
		Assert.False (Find ("Gas").GetComponent<Image> ().enabled);
		Program.Wait (2);
		Assert.True (Shown ("Instruction") && Shown ("RCCCamera") && Find ("Gas").GetComponent<Image> ().enabled);
		Assert.Equal (0f, Time.timeScale);
	}

	[Theory]
	[InlineData (4, "Car2", true)]
	[InlineData (7, "Car3", true)]
	public void CarAndGiantBallsFollowTheLevel (int level, string car, bool balls) {
		Preferences.Instance.LevelBasic = 10;
		Open (level);
		Assert.True (Shown (car));
		Assert.Equal (balls, Shown ("Ball1") && Shown ("Ball2"));
	}

	[Fact]
	public void LevelTimer () {
		Preferences.Instance.LevelBasic = 10;
		Open (10);
		var timer = Find ("Timer_txt").GetComponent<Text> ();
		Assert.Equal ("01:09", timer.text);
		Program.Wait (3);
		Assert.Equal ("01:09", timer.text);
		Program.Tap ("Play");
		Program.Wait (63.5f);
		Assert.Equal ("00:06", timer.text);
		Assert.Equal (Color.white, timer.color);
		Program.Wait (1);
		Assert.Equal ("00:05", timer.text);
		Assert.True (timer.color.Equals (Color.red) && Shown ("CountDown"));
		Program.Wait (6);
		Assert.True (Shown ("LevelFailed"));
	}

	[Fact]
	public void FinishLine () {
		Play (1);
		Program.Enter ("Finish", "Car1");
		// Crossing the finish slows the game to 0.2, and the result panel later stops it at 0.
		Assert.Equal (0.2f, Time.timeScale);
		Program.Wait (2.1f);
		Assert.True (Shown ("LevelComplete"));
		Assert.Equal ("LevelComplete", Find ("FX").GetComponent<AudioSource> ().lastOneShot.name);
		Assert.Equal (2, Preferences.Instance.LevelBasic);
		Assert.True (Logged ("PlayGamesPlatform.ReportScore") && Logged ("ConsoliAds.ShowInterstitial(4)"));
		Assert.Equal (0f, Time.timeScale);
	}

	[Fact]
	public void RivalAtTheFinishLoses () {
		Play (1, true);
		// The rival reaching the finish fails the level.
		Program.Enter ("Finish", "AICar");
		Program.Wait (0.5f);
		Assert.True (Shown ("LevelFailed"));
	}

	[Fact]
	public void FinishedObjectiveWinsOverALoss () {
		Play (1, true);
		Program.Enter ("Finish", "Car");
		// The player finishes first, so the rival's later arrival does not turn the win into a
		// loss.
		FinishAndWait ("AICar");
		Assert.True (Shown ("LevelComplete"));
		Assert.False (Shown ("LevelFailed"));
	}

	[Fact]
	public void OnlyTheHighestUnlockedLevelUnlocksTheNext () {
		// Finishing level 2 with level 3 already open leaves LevelBasic at 3 rather than raising
		// it to 4.
		Preferences.Instance.LevelBasic = 3;
		Play (2);
		FinishAndWait ("Car1");
		Assert.True (Shown ("LevelComplete"));
		Assert.Equal (3, Preferences.Instance.LevelBasic);
	}

	[Fact]
	public void SecondGiantBalls () {
		Play (1);
		Assert.False (Shown ("Ball3"));
		Program.Enter ("BallTrigger", "Car1");
		Assert.True (Shown ("Ball3"));
	}

	[Fact]
	public void GiantBallsRoll () {
		Preferences.Instance.LevelBasic = 4;
		Play (4);
		var ball = Find ("Ball1").GetComponent<Rigidbody> ();
		// The balls keep being pushed, so their speed after 1 s exceeds their speed after 0.5 s.
		Program.Wait (0.5f);
		var speed = ball.velocity.magnitude;
		Program.Wait (0.5f);
		Assert.True (speed > 0 && ball.velocity.magnitude > speed);
		Assert.True (Logged ("performing = "));
	}

	[Fact]
	public void PlayerCarWrecked () {
		Preferences.Instance.LevelBasic = 4;
		Play (4);
		// A giant ball hitting the player's car disables its controller and the game camera, slows
		// time to 0.1 and starts the wreck: its camera with CamAnim, fire, a cloned explosion, the
		// blast sound, and parts that come loose and move.
		Program.Hit ("Car2", "Ball1");
		Assert.False (Find ("Car2").GetComponent<RCC_CarControllerV3> ().enabled || Shown ("RCCCamera"));
		Assert.Equal (0.1f, Time.timeScale);
		Assert.True (Shown ("CarCam2") && Shown ("Car2Fire") && Shown ("Car2Explosion(Clone)") && Find ("CarBlast").GetComponent<AudioSource> ().isPlaying);
		Assert.Equal ("CamAnim", Find ("CarCam2").GetComponent<Animator> ().state);
		var part = Find ("Car2Part1");
		Assert.Null (part.transform.parent);
		Assert.True (part.GetComponent<MeshCollider> ().enabled && part.GetComponent<Rigidbody> ().velocity.magnitude > 0);
		// The failure panel waits: it is not up after 5.5 s of frames, by which time the slow
		// motion has eased, and is up 4 s later.
		Program.Wait (5.5f);
		Assert.True (Time.timeScale > 0.1f);
		Assert.False (Shown ("LevelFailed"));
		Program.Wait (4);
		Assert.True (Shown ("LevelFailed"));
	}

	[Fact]
	public void ChainedPlayerCarWrecked () {
		Play (1, true);
		Assert.Same (Find ("Car").transform, Find ("RCCCamera").GetComponent<RCC_Camera> ().playerCar);
		Program.Hit ("Car", "Ball1");
		// In chained mode the wreck camera is the car's own Camera child, enabled and playing
		// CamAnim.
		Assert.True (Find ("Camera").GetComponent<Camera> ().enabled);
		Assert.Equal ("CamAnim", Find ("Camera").GetComponent<Animator> ().state);
	}

	[Fact]
	public void RivalCarWrecked () {
		Play (1, true);
		Program.Hit ("AICar", "Ball1");
		var rival = Find ("AICar");
		// A wrecked rival loses both its AI and car controllers and sets isAiCarCrashed.
		Assert.False (rival.GetComponent<RCC_AICarController> ().enabled || rival.GetComponent<RCC_CarControllerV3> ().enabled);
		Assert.True (Shown ("AICarFire") && Shown ("AICarExplosion(Clone)") && Find ("AICarPart1").transform.parent == null);
		Assert.True (GameManager.Instance.isAiCarCrashed);
	}

	[Fact]
	public void ChainBreaks () {
		Play (1, true);
		// A broken chain fails the level.
		Program.Break ("Chain");
		Program.Wait (0.5f);
		Assert.True (Shown ("LevelFailed"));
	}

	[Fact]
	public void BrokenChainAfterTheRivalsCrashLosesAgainAfterARetry () {
		// Once the rival has crashed, a broken chain does not fail the level; the same break after
		// a retry fails again, so the retry must clear the crash.
		Play (1, true);
		Program.Hit ("AICar", "Ball1");
		Program.Break ("Chain");
		Program.Wait (0.5f);
		Assert.False (Shown ("LevelFailed"));
		Program.Tap ("Retry");
		Program.Wait (2.1f);
		Program.Tap ("Play");
		Program.Break ("Chain");
		Program.Wait (0.5f);
		Assert.True (Shown ("LevelFailed"));
	}

	[Fact]
	public void RivalStartsOnce () {
		Open (1, true);
		var ai = Find ("AICar").GetComponent<RCC_AICarController> ();
		Assert.False (ai.enabled);
		Program.Tap ("Play");
		Assert.True (ai.enabled);
		// Turning the AI off by hand and tapping Play again leaves it off: the rival is started
		// only once per level.
		ai.enabled = false;
		Program.Tap ("Play");
		Assert.False (ai.enabled);
	}

	[Fact]
	public void InGameButtons () {
		Preferences.Instance.LevelBasic = 10;
		Play (2);
		Program.Tap ("Pause");
		Assert.True (Time.timeScale == 0 && AudioListener.pause && Logged ("ConsoliAds.ShowInterstitial(2)"));
		Program.Tap ("Resume");
		Assert.True (Time.timeScale == 1 && !AudioListener.pause);
		// The back key during play opens the exit dialog; Retry brings level 2 back to its
		// instruction panel, and Next moves to level 3.
		Program.Back ();
		Assert.True (Shown ("GameExit"));
		Program.Tap ("Retry");
		Assert.True (Shown ("Level2") && Shown ("Instruction"));
		Program.Tap ("Next");
		Assert.True (Shown ("Level3"));
		Program.Tap ("Menu");
		Assert.Equal (1, SceneIndex);
	}

	[Fact]
	public void NextOnTheLastLevelDoesNothing () {
		Preferences.Instance.LevelBasic = 10;
		Open (10);
		Program.Tap ("Next");
		Assert.False (Shown ("LoadingScreen"));
		Assert.Equal (10, GameManager.Instance.CurrentLevel);
	}

	[Fact]
	public void Controls () {
		Play (1);
		Program.Tap ("ToSteeringWheel");
		Assert.True (RCC_Settings.Instance.useSteeringWheelForSteering && Shown ("ToButtons") && !Shown ("ToSteeringWheel"));
		// A control value of 3 changes nothing.
		Allref.levelmanger.ControlChange (3);
		Assert.True (RCC_Settings.Instance.useSteeringWheelForSteering && Shown ("ToButtons"));
		Program.Tap ("ToButtons");
		Assert.True (!RCC_Settings.Instance.useSteeringWheelForSteering && Shown ("ToSteeringWheel") && !Shown ("ToButtons"));
	}

	[Fact]
	public void LeaderboardInGame () {
		Play (1);
		Program.Tap ("Leaderboard");
		Assert.True (Logged ("PlayGamesPlatform.ShowLeaderboardUI"));
	}

	[Fact]
	public void NoLeaderboardCallsWithoutNetwork () {
		// Without network neither the menu nor the level calls the leaderboard service, not even
		// to report the score.
		Application.internetReachability = NetworkReachability.NotReachable;
		Program.Tap ("Leaderboard");
		Play (1);
		Program.Tap ("Leaderboard");
		FinishAndWait ("Car1");
		Assert.True (Shown ("LevelComplete"));
		Assert.False (Logged ("PlayGamesPlatform."));
	}

	[Fact]
	public void NoAdsOnceRemoveAdsIsSet () {
		PlayerPrefs.SetInt ("RemoveAds", 1);
		// Clearing the log after setting RemoveAds means only ads asked for with the flag set are
		// counted.
		log.GetStringBuilder ().Clear ();
		Program.Load (1);
		Play (1);
		Program.Tap ("Pause");
		Assert.False (Logged ("ShowBanner") || Logged ("ShowInterstitial") || Logged ("ShowNativeAd"));
		Assert.True (ConsoliAds.Instance.hideAds);
	}

	[Fact]
	public void FinishingBasicModeUnlocksChainedMode () {
		Preferences.Instance.LevelBasic = 10;
		Play (10);
		FinishAndWait ("Car3");
		// Finishing level 10 shows the final panel instead of the level panel, leaves LevelBasic
		// at 10 and opens chained mode, whose button then leads to level select.
		Assert.True (Shown ("FinalComplete") && !Shown ("LevelComplete"));
		Assert.Equal (10, Preferences.Instance.LevelBasic);
		Program.Tap ("Menu");
		Program.Tap ("Play");
		Program.Tap ("ChainMode");
		Assert.Equal (2, SceneIndex);
		Assert.True (GameManager.Instance.isChainedMode);
	}

	[Fact]
	public void BackKeyInMenus () {
		// In the menu the back key opens the exit dialog; in level select it returns to the menu
		// after one more frame.
		Program.Back ();
		Assert.True (Shown ("ExitDialog"));
		Program.Tap ("Play");
		Program.Tap ("Basic");
		Program.Back ();
		Program.Wait (0.02f);
		Assert.Equal (1, SceneIndex);
	}
}
