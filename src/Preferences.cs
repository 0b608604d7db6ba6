using UnityEngine;

/// <summary>
/// Lazily created singleton over PlayerPrefs, so progress and purchases are kept between sessions.
/// Level counts start at 1: the first level is always open.
/// </summary>
public class Preferences {
	private static Preferences instance;

	private Preferences(){}

	public static Preferences Instance{
		get{
			if (instance == null) {
				instance = new Preferences ();
			}
			return instance;
		}
	}

	public int LevelBasic{
		get{ return PlayerPrefs.GetInt ("LevelBasic", 1); }
		set{ PlayerPrefs.SetInt ("LevelBasic", value); }
	}

	public int LevelChained{
		get{ return PlayerPrefs.GetInt ("LevelChained", 1); }
		set{ PlayerPrefs.SetInt ("LevelChained", value); }
	}

	public int IsChainedOn{
		get{ return PlayerPrefs.GetInt ("IsChainedOn", 0); }
		set{ PlayerPrefs.SetInt ("IsChainedOn", value); }
	}

	public int RemoveAds{
		get{ return PlayerPrefs.GetInt ("RemoveAds", 0); }
	}

	public int Score{
		get{ return PlayerPrefs.GetInt ("Score", 0); }
	}
}
