/*
 * Main menu controller. On start it activates the Play Games platform, caps the frame rate at 60,
 * resets time scale and audio pause, and shows a banner and interstitial only while RemoveAds is
 * 0. Its buttons load scenes, quit, open the more-games link, start or restore the remove-ads
 * purchase, and show the leaderboard when online.
 */
using UnityEngine;
using SimpleJSON;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class MainMenu : MonoBehaviour {
	[Header("UI Panels")]
	public GameObject RateUs;
	public GameObject ExitDialog;	private bool ifScene ;	private string sceneName = "BusSelection";
	// Use this for initialization
	void Start () {
		PlayGamesPlatform.Activate ();
		Application.targetFrameRate = 60;
		// Gameplay result panels leave timeScale at 0 and the value carries across scenes, so it
		// is reset here.
		Time.timeScale = 1;
		AudioListener.pause = false;
		ConsoliAds.Instance.HideBanner();
		ConsoliAds.Instance.hideAds = true;
		if (Preferences.Instance.RemoveAds == 0) {
			ConsoliAds.Instance.hideAds = false;
			ConsoliAds.Instance.ShowBanner (1);
			ConsoliAds.Instance.ShowInterstitial (0);

			ConsoliAds.Instance.LogScreen("MainMenu");
		}





	}


	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
		{
			ExitDialog.SetActive(true);
		}
	}

	public void PlayBtn()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(5);	
	}

	public void Exit()
	{
		Application.Quit();
	}

	public void MoreFunBtn()
	{
		Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
	}

	public void RemoveAdsUp()
	{
		

		PurchaseController.Instance.BuyProduct(0);

		ConsoliAds.Instance.LogEvent("ButtonClick", "MainMenu", "RemoveAdsBtn", 0);

	}

	public void RestorePurchases()
	{
		PurchaseController.Instance.RestoreProduct();
	}

	/*leaderboard*/
	public void OnShowLeaderBoard()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (GameManager.Instance.leaderBoardID);

		}
	}
}
