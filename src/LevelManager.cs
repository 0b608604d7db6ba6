/*
 * Drives one gameplay level. Awake picks the 1-based level number from the shared GameManager.
 * Start sets up the timer, giant balls, player car and camera, spawns the player and shows the
 * instructions, while GameTimer counts down once per second. OnLevelCheck is called by the timer
 * or from elsewhere once status is "Loose"; it plays a result sound and starts OnLevelStatus,
 * which stops the timer, unlocks progress, shows the result panel and freezes time. Pause,
 * instructions and results all work through Time.timeScale and AudioListener.pause, so every panel
 * that sets them needs a matching call that restores them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LevelManager : MonoBehaviour {         

	public bool			usingBusSelection;	[Header("Main Player",order =1)]
	public GameObject	PlayerMain;		[Header("Game Dialogues")]
	public Game_Dialogues Game_Elements;	[Header("SFX Objects")]
	public SFX_Objects	SFX_Elements;

	[Header("Game Levels")]
	public Level_Data[]	Levels;

	[Header("Debug Values")]
	[Range(1,10)]
	public int 			StartLevel = 1;

	private int 		Current;

	private bool isTimerEnabled;
	private GameObject player;

	public float 		LevelTime;
	public int 			Objectives;
	private AudioSource[] allAudioSource;
	private bool isAIStarted;



	void Awake()
	{

		// SessionStatus is 1 only after LevelSelect.PlayLevel or NextLevel set it; otherwise the
		// Inspector StartLevel replaces CurrentLevel.
		if (GameManager.Instance.SessionStatus != 1) {
			GameManager.Instance.CurrentLevel = StartLevel;

		}
		// Current is 1-based and indexes Levels as Current - 1, so it must lie between 1 and
		// Levels.Length.
		Current = GameManager.Instance.CurrentLevel;
	}


	void Start()
	{
		
		// Cleared on every level start because GameManager outlives the scene, so a previous
		// "Loose" or rival crash would otherwise carry into a retry.
		GameManager.Instance.GameStatus = null;
		GameManager.Instance.isAiCarCrashed = false;

		#region LEVELCHECK AND OTHER STUFF
		if (Levels [Current - 1].isTimeBased) {
			isTimerEnabled = true;
			Game_Elements.Timer.SetActive (true);
		} else {
			isTimerEnabled = false;
			Game_Elements.Timer.SetActive (false);
		}

		// Giant balls appear from level 4 on; for levels 1 to 3 they are switched off.
		if (GameManager.Instance.CurrentLevel > 3) {
			foreach (GameObject item in Allref.GiantBalls) {
				item.SetActive (true);
			}
		} else {
			foreach (GameObject item in Allref.GiantBalls) {
				item.SetActive (false);
			}
		}
		// Outside chained mode the car follows the level band: levels 1-3 use Cars[0], 4-6 use
		// Cars[1], and 7 and above use Cars[2]. currentCar is stored 1-based because explosion
		// indexes CarCameras with currentCar - 1.
		if (!GameManager.Instance.isChainedMode) {
			if (GameManager.Instance.CurrentLevel <= 3) {
				Allref.Cars [0].SetActive (true);
				GameManager.Instance.currentCar = 1;
				Allref.rcccameraObj.GetComponent<RCC_Camera> ().playerCar = Allref.Cars [0].transform;
			} else if (GameManager.Instance.CurrentLevel <= 6) {
				Allref.Cars [1].SetActive (true);
				GameManager.Instance.currentCar = 2;
				Allref.rcccameraObj.GetComponent<RCC_Camera> ().playerCar = Allref.Cars [1].transform;
			} else {
				Allref.Cars [2].SetActive (true);
				GameManager.Instance.currentCar = 3;
				Allref.rcccameraObj.GetComponent<RCC_Camera> ().playerCar = Allref.Cars [2].transform;
			}
		}
		#endregion

		SpawnPlayer ();
		// Level 1 first shows FirstLevelCam with the on-screen control images hidden, and
		// ShowInstructionRoutine brings up the instruction panel after 2 seconds; other levels
		// show it at once. Either way the panel sets timeScale to 0 until HideInstruction.
		ActivateLevel ();		if (GameManager.Instance.CurrentLevel != 1) {			ShowInstruction ();		} else {			Allref.FirstLevelCam.SetActive (true);			Allref.rcccamera.SetActive (false);			foreach (var item in Allref.rccControls) {				item.GetComponent<Image> ().enabled = false;			}			StartCoroutine (ShowInstructionRoutine ());
		} 
		if (isTimerEnabled)
		{
			// The first tick runs at once, so the shown time drops by one second immediately;
			// InvokeRepeating follows scaled time, so it halts while timeScale is 0.
			InvokeRepeating("GameTimer", 0f, 1f); 
		}

		ConsoliAds.Instance.HideBanner();
		ConsoliAds.Instance.HideNativeAd();		
		ConsoliAds.Instance.LogScreen("Current Level" + Current);


	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{			
			Game_Elements.GameExit.SetActive(true);
		}
	}

	/// <summary>
	/// With bus selection the chosen vehicle is the child at index vehcileNumber - 1, then the
	/// whole PlayerMain is placed on the level's spawn point.
	/// </summary>
	void SpawnPlayer()
	{		if (usingBusSelection)		{			PlayerMain.transform.GetChild (BusSelection.vehcileNumber - 1).gameObject.SetActive (true);			PlayerMain.transform.position = Levels [Current - 1].SpawnPoint.position;			PlayerMain.transform.rotation = Levels [Current - 1].SpawnPoint.rotation;		} else{			PlayerMain.transform.position = Levels[Current-1].SpawnPoint.position; 			PlayerMain.transform.rotation = Levels[Current-1].SpawnPoint.rotation; 		}

	}

	void ActivateLevel()
	{
		Levels[Current-1].LevelObject.SetActive(true);
		// The level counts as won once Objectives is 0 or below, which GameTimer, OnLevelCheck and
		// OnLevelStatus each test.
		Objectives = Levels[Current-1].Objective;
		LevelTime = Levels [Current - 1].LevelTime ;	}

	/// <summary>
	/// After 2 scaled seconds this restores the RCC camera and control images, then shows the same
	/// paused instruction panel as ShowInstruction.
	/// </summary>
	IEnumerator ShowInstructionRoutine(){		yield return new WaitForSeconds (2);		Allref.FirstLevelCam.SetActive (false);		Allref.rcccamera.SetActive (true);		foreach (var item in Allref.rccControls) {			item.GetComponent<Image> ().enabled = true;		}		AudioListener.pause = true;
		Game_Elements.InstructionText.text = Levels[Current-1].Instruction;
		Game_Elements.Instruction_Panel.SetActive(true);		Time.timeScale = 0;
	}	public void ShowInstruction()
	{
		// Audio and time stay paused until HideInstruction clears both.
		AudioListener.pause = true;
		Game_Elements.InstructionText.text = Levels[Current-1].Instruction;
		Game_Elements.Instruction_Panel.SetActive(true);

		Time.timeScale = 0;
	}

	public void HideInstruction()
	{
		AudioListener.pause = false;
		Time.timeScale = 1;
		Game_Elements.Instruction_Panel.SetActive(false);
	}


	void GameTimer()
	{
		
		// The clock counts down only while the level is undecided, meaning not lost with
		// objectives remaining. Example: LevelTime 125 gives 2 and 5, shown as 02:05.
		if (LevelTime >= 0 && GameManager.Instance.GameStatus != "Loose" && Objectives > 0) {
			LevelTime -= 1;
		}
		int minutes = ((int)LevelTime)/ 60;
		int seconds = ((int)LevelTime) % 60;
		Game_Elements.Timer_txt.text = string.Format("{0:00}:{1:00}", minutes, seconds);

		// From 5 seconds down the text turns red and the countdown sound plays. At exactly 0 with
		// objectives left the level is lost; afterwards the GameStatus guard blocks both the
		// decrement and a second trigger.
		if (LevelTime <= 5f && LevelTime > 0) {
			Game_Elements.Timer_txt.color = Color.red;
			SFX_Elements.CoundDownSFX.SetActive (true);		
		}

		
		else if (LevelTime == 0 && GameManager.Instance.GameStatus != "Loose" && Objectives > 0) {
			
			GameManager.Instance.GameStatus = "Loose";
			SFX_Elements.CoundDownSFX.SetActive (false);
			OnLevelCheck();
		}
	}

	public void OnLevelCheck()
	{
		// A win is checked first, so zero objectives counts even if GameStatus is already "Loose";
		// with objectives left and no "Loose" status, nothing happens.
		if (Objectives <= 0) {
			
			SFX_Elements.Background_SFX.SetActive (false);
			// StopAllSounds disables every AudioSource except FXAudioSource, so only the result
			// clip is heard.
			StopAllSounds ();
			SFX_Elements.FXAudioSource.PlayOneShot (SFX_Elements.LevelCompleteSFX);
			StartCoroutine (OnLevelStatus ());
		} else if (GameManager.Instance.GameStatus == "Loose") {
			
			SFX_Elements.Background_SFX.SetActive (false);
			StopAllSounds ();
			SFX_Elements.FXAudioSource.PlayOneShot (SFX_Elements.LevelFailedSFX); 
			StartCoroutine (OnLevelStatus ());
		}



	}


	IEnumerator OnLevelStatus()
	{
		// The panel follows 0.4 scaled seconds after the sound, and CancelInvoke stops the
		// repeating GameTimer so the clock no longer changes.
		yield return new WaitForSeconds (0.4f);
		CancelInvoke ();
		SFX_Elements.CoundDownSFX.SetActive (false);
		Time.timeScale = 1f;
		// Objectives, not GameStatus, decides which panel is shown; failure and success pass
		// different sequence numbers to ShowAds.
		if (Objectives > 0) {
			Game_Elements.LevelFailed.SetActive (true);
			ShowAds (3);
		} else {
			UpdateLevel ();
			OnAddScoreToLeaderBorad ();	
			// After the last level the final panel replaces the normal one, and finishing basic
			// mode unlocks chained mode.
			if (Current == Levels.Length) {


				Game_Elements.FinalComplete.SetActive (true);
				if (!GameManager.Instance.isChainedMode) {
					Preferences.Instance.IsChainedOn = 1;
				} 
			}
			else {
				Game_Elements.LevelComplete.SetActive (true);
			}
			ShowAds (4);
		}
		Time.timeScale = 0;
	}

	/// <summary>
	/// Unlocks one more level in the current mode only when the player beat their highest unlocked
	/// level and it is not the last. Example with 10 levels and LevelBasic 4: finishing level 4
	/// sets 5, replaying level 2 leaves 4, and finishing level 10 changes nothing.
	/// </summary>
	void UpdateLevel()
	{
		if (!GameManager.Instance.isChainedMode) {			if (Current == Preferences.Instance.LevelBasic && Current < Levels.Length) {								Preferences.Instance.LevelBasic++;			}		} else if (Current == Preferences.Instance.LevelChained && Current < Levels.Length) {
			Preferences.Instance.LevelChained++;
		}


	}

	void ShowAds(int sequence)
	{
		// Interstitials are skipped once RemoveAds is non-zero.
		if (Preferences.Instance.RemoveAds == 0) {
			ConsoliAds.Instance.ShowInterstitial (sequence);
		}
	}

	/// <summary>
	/// 
	/// INGAME BUTTONS
	/// 
	/// </summary>

	public void PauseGame()
	{
		// The ad is requested before time and audio stop; ResumeGame undoes both.
		ShowAds (2);
		Time.timeScale = 0;
		AudioListener.pause = true;
	}


	public void ResumeGame()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
	}


	public void RetryLevel()
	{
		// timeScale must be reset before reloading because the result panels leave it at 0, and
		// the value carries across scene loads.
		Time.timeScale = 1;
		Game_Elements.LoadingScreen.SetActive (true);
		Application.LoadLevel (Application.loadedLevel);
	}



	public void NextLevel()
	{
		// On the last level nothing happens. Otherwise SessionStatus 1 makes the reloaded scene's
		// Awake keep the incremented CurrentLevel instead of StartLevel.
		if (Current != Levels.Length) {
			GameManager.Instance.CurrentLevel+= 1;
			GameManager.Instance.SessionStatus = 1;
			Game_Elements.LoadingScreen.SetActive (true);
			Application.LoadLevel (Application.loadedLevel);
		}
	}


	public void MainMenu()
	{
		Game_Elements.LoadingScreen.SetActive (true);
		Application.LoadLevel (1);
	}

	private void StopAllSounds()
	{
		// Every sound source in the scene is disabled, then FXAudioSource is turned back on for
		// the result clip.
		allAudioSource = FindObjectsOfType<AudioSource>();
		for (var i = 0; i < allAudioSource.Length; i++)
		{
			allAudioSource[i].enabled = false;
		}
		SFX_Elements.FXAudioSource.enabled = true;
	}


	/*LEADERBOARD STUFF*/
	public void OnShowLeaderBoard()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (GameManager.Instance.leaderBoardID);

		}
	}


	public void OnAddScoreToLeaderBorad()
	{
		// Score is reported only when a network is reachable and the user is signed in; a failed
		// report is only logged.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (Social.localUser.authenticated) {

				Social.ReportScore (Preferences.Instance.Score, GameManager.Instance.leaderBoardID, (bool success) => {
					if (success) {

			} else {
					Debug.Log ("Update Score Fail");
			}
			});
			}
		}

	}


	public void ControlChange(int num)
	{
		// 1 switches to steering-wheel steering and shows the button toggle, 2 goes back to
		// buttons, and any other value changes nothing.
		if (num == 1) {
			Allref.toButtonBtn.SetActive (true);
			Allref.toSteeringWheelBtn.SetActive (false);
			RCC_Settings.Instance.useSteeringWheelForSteering = true;
		}
		if (num == 2) {
			Allref.toButtonBtn.SetActive (false);
			Allref.toSteeringWheelBtn.SetActive (true);
			RCC_Settings.Instance.useSteeringWheelForSteering = false;
		}
	}

	public void StartAI()
	{
		// isAIStarted lets this run at most once, and only in chained mode does it enable the AI
		// controller on the object carrying AIexplosion.
		if (!isAIStarted) {
			if (GameManager.Instance.isChainedMode) {
				isAIStarted = true;
				FindObjectOfType<AIexplosion> ().GetComponent<RCC_AICarController> ().enabled = true;
			}
		}
	}

}

/// <summary>
/// Per-level Inspector settings, read by index Current - 1; LevelTime is in seconds, since
/// GameTimer subtracts 1 per tick.
/// </summary>
[System.Serializable]
public class Level_Data {
	public bool			isTimeBased;
	public Transform	SpawnPoint;
	public GameObject	LevelObject;
	public int			Objective;
	public float		LevelTime;
	public string		Instruction;
}

[System.Serializable]
public class Game_Dialogues {
	public GameObject	Timer, Instruction_Panel, GameExit, LevelFailed, LevelComplete, FinalComplete, LoadingScreen;
	public Text			Timer_txt, InstructionText;
}

[System.Serializable]
public class SFX_Objects {
	public GameObject	CoundDownSFX, Background_SFX;
	public AudioSource	FXAudioSource;
	public AudioClip	LevelCompleteSFX, LevelFailedSFX;
}
