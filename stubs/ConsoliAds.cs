// Stands in for the ConsoliAds ad service: no ad network. Each call writes one log line with its
// name and arguments, so a run shows which ads were asked for.
using UnityEngine;

public class ConsoliAds {
	private static ConsoliAds instance;
	public bool hideAds;

	public static ConsoliAds Instance{
		get{
			if (instance == null) {
				instance = new ConsoliAds ();
			}
			return instance;
		}
	}

	public void ShowBanner (int sequence) { Log ("ShowBanner", sequence); }
	public void HideBanner () { Log ("HideBanner"); }
	public void ShowInterstitial (int sequence) { Log ("ShowInterstitial", sequence); }
	public void LoadNativeAd (int sequence) { Log ("LoadNativeAd", sequence); }
	public void ShowNativeAd () { Log ("ShowNativeAd"); }
	public void HideNativeAd () { Log ("HideNativeAd"); }
	public void LogScreen (string screen) { Log ("LogScreen", screen); }
	public void LogEvent (string category, string action, string label, int value) { Log ("LogEvent", category, action, label, value); }

	public string MoreFunURL () {
		Log ("MoreFunURL");
		return "https://play.google.com/store/apps/developer?id=placeholder";
	}

	static void Log (string call, params object[] args) {
		Debug.Log ("ConsoliAds." + call + "(" + string.Join (", ", args) + ")");
	}
}
