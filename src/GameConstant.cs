/*
 * Shared constants: level colors, per-level leaderboard IDs and names, the store channel and
 * package ID, and a public key read from resources.
 */
using UnityEngine;

public class GameConstant
{
	public static Color[] LevelColors = new Color[]
    {
        new Color(255/255f, 108/255f, 108/255f, 1),
        new Color(214/255f, 104/255f, 255/255f, 1),
        new Color(48/255f, 189/255f, 235/255f, 1),
    };
	static string[] leaderBoardIDs = new string[]
	{
        "YOUR_LEADERBOARD_ID_1",
        "YOUR_LEADERBOARD_ID_2",
        "YOUR_LEADERBOARD_ID_3",
        "YOUR_LEADERBOARD_ID_4",
        "YOUR_LEADERBOARD_ID_5",
    };

	static string[] leaderboardName = new string[]
	{
		"Training",
		"Novitiate",
		"General",
		"Master",
		"Expert"
	};

	/// <summary>
	/// levelIdx must be between 0 and 4; there is no range check.
	/// </summary>
	public static string GetLeaderboardID(int levelIdx)
	{
		return leaderBoardIDs[levelIdx];
	}

	public static string GetLeaderboardName(int levelIdx)
	{
		return leaderboardName[levelIdx];
	}

	public const int appID = 0;
	public const int LeaderboardMax = 5;
	public const int BackupCost = 20;
    public static string Channel = "googleplay";
	public static string packageID = Application.identifier;

	static string _publicKey = null;
	/// <summary>
	/// Loaded once from the TextAsset resource named key, then cached.
	/// </summary>
	public static string publicKey
	{
		get {
			if ( _publicKey == null )
			{
				_publicKey = Resources.Load<TextAsset>("key").text;
			}
			return _publicKey;
		}
	}
}
