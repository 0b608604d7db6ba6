// Stands in for the Google Play Games services (sign-in and leaderboards): a local player who is
// always signed in; leaderboard calls are logged and answer success. No server.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		public ILocalUser localUser { get; } = new LocalPlayer ();

		public static void Activate () { Social.Active = new PlayGamesPlatform (); }

		public void ShowLeaderboardUI (string leaderboardId) { Debug.Log ("PlayGamesPlatform.ShowLeaderboardUI(" + leaderboardId + ")"); }

		public void ReportScore (long score, string board, Action<bool> callback) {
			Debug.Log ("PlayGamesPlatform.ReportScore(" + score + ", " + board + ")");
			callback (true);
		}

		class LocalPlayer : ILocalUser {
			public bool authenticated => true;
		}
	}
}

namespace GooglePlayGames.BasicApi { }
