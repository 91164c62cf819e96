/*
 * Shows the leaderboard and reports scores through Unity's Social API, authenticating the local
 * user first whenever it is not yet authenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialExt{

	/// <summary>
	/// If authentication fails, nothing is shown.
	/// </summary>
	public static void AuthenticateToLeaderboard() {
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Social.ShowLeaderboardUI ();
				}
			});
		} else {
			Social.ShowLeaderboardUI ();
		}
	}

	/// <summary>
	/// onDone gets ReportScore's result, or false when authentication fails; with showLeaderBoard
	/// the board opens after the report whatever its result.
	/// </summary>
	public static void AuthenticatePostScore(long score, string boardID, bool showLeaderBoard = false, System.Action<bool> onDone = null) {

		var actionPostScore = new System.Action(() => {
			Social.ReportScore(score, boardID, (bool result) => {
				Debug.Log("ReportScore:" + result.ToString());
				if(showLeaderBoard) {
					Social.ShowLeaderboardUI();
				}
				if(onDone != null) {
					onDone.Invoke(result);
				}
			});
		});

		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					actionPostScore();
				} else if (onDone != null) {
					onDone.Invoke(false);
				}
			});
		} else {
			actionPostScore();
		}
	}

}
