using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour {

	public GameObject 	Load_Screen;
	public bool 		Locked;
	AsyncOperation 		async;					[Header("Level Buttons")]
	public List<Button> LevelButtons = new List<Button>();		public Slider FillBar ;


	void Start()
	{		FillBar.value = 0;
		LevelStatus();
		if (Preferences.Instance.RemoveAds == 0) {			ConsoliAds.Instance.ShowInterstitial (1);
			ConsoliAds.Instance.LogScreen("LevelSelection");		}
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel(1);
		}
		if (async != null)
		{
			FillBar.value = async.progress;
			// Load progress stalls near 0.9 before scene activation, so the bar is shown full from
			// that point.
			if (async.progress >= 0.9f)
			{
				FillBar.value = 1f;
			}

		}

	}

	/// <summary>
	/// when the game starts check the last level that player reached to
	/// if its true make rest of the levels not-interactable
	/// </summary>
	private void LevelStatus()
	{
		// Buttons are 0-based and the stored value counts unlocked levels. Example: LevelBasic 3
		// leaves buttons 0-2, which are levels 1-3, interactive.
		for (int i = 0; i < LevelButtons.Count; i++)
		{

			if (!GameManager.Instance.isChainedMode) {
				if (i >= Preferences.Instance.LevelBasic && Locked == true) {
					LevelButtons [i].interactable = false;
				}
			} else if (i >= Preferences.Instance.LevelChained && Locked == true) {
				LevelButtons [i].interactable = false;
			}
		}
	}

	/// <summary>
	/// Adding methods to buttons using this method..
	/// it loads function while app is running
	/// </summary>
	/// <param name="level"></param>
	public void PlayLevel(int level)
	{
		GameManager.Instance.CurrentLevel = level;
		// SessionStatus 1 keeps LevelManager from overriding the chosen level with its debug
		// StartLevel.
		GameManager.Instance.SessionStatus = 1;
		Load_Screen.SetActive(true);

		if (Preferences.Instance.RemoveAds == 0) {			ConsoliAds.Instance.LoadNativeAd (1);
			ConsoliAds.Instance.ShowNativeAd();
			ConsoliAds.Instance.LogScreen("LoadingNativeAd");		}
		StartCoroutine(LevelStart());

	}

	IEnumerator AdWait()
	{
		yield return new WaitForSeconds (5f);
		StartCoroutine (LevelStart());

	}

	/// <summary>
	/// This IEnumator loads the gameplay scene of the current mode
	/// </summary>
	/// <returns></returns>
	IEnumerator LevelStart() {
		// Build index 3 is the basic gameplay scene and 4 the chained one.
		if (!GameManager.Instance.isChainedMode) {
			async = Application.LoadLevelAsync (3);
		} else {
			async = Application.LoadLevelAsync (4);
		}
		yield return async;
	}


	public void BackBtn()
	{
		// Returns to the previous scene in build order.
		UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex-1);
	}

	public void GameQuit()
	{
		Application.Quit();
	}
}
