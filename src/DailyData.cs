/*
 * Static cache for the daily challenge. The server payload and the player's per-day PlayingStatus
 * are each kept in memory and loaded lazily from a serialized file. Fetching from the server
 * stamps an absolute expiry time, caches the payload and restarts the rank timer. Caching resets
 * PlayingStatus when the day index changes and then raises onUpdatePlayingStatus. Completing a
 * challenge uploads the score and marks the rank dirty; collecting the reward pays gold once and
 * then refetches.
 */
using static GameNet;
using UnityEngine;
using System;
using SelleNix;
using SelleNix.IO;

public class DailyData
{
	static DailyResponse.Payload _payload = null;
	static PlayingStatus _playingStatus = null;

	public static DailyResponse.Payload GetCachedDailyData()
	{
		if (_payload == null)
		{
			_payload = IOUtil.DeserializeObjectFromFile<DailyResponse.Payload>("DailyPayload");
		}
		return _payload;
	}

	/// <summary>
	/// True once the current time passes the rank expiry. The expiry starts at 0, so the rank
	/// counts as dirty until a refresh sets a later time.
	/// </summary>
	public static bool isRankDirty {
		get { 
			return TimeUtils.unixTime > _nextRankExipireTime;
		}
	}

	public static void MarkRankDirty()
	{
		_nextRankExipireTime = 0;
	}

	public static void RefreshRankExpireTime()
	{
		// The rank stays fresh for 300 s: 300 000 is added to TimeUtils.unixTime, which this code
		// counts in milliseconds.
		_nextRankExipireTime = TimeUtils.unixTime + (long)TimeSpan.FromSeconds(300).TotalMilliseconds;
	}

	public static void CompleteChallenge(int passSeconds, Action<CommonResult> onDone)
	{
		GameNet.UploadDailyScore(UserData.uid,
		                         DailyData.dayIndex,
		                         DailyData.hard,
		                         passSeconds,
		                         (result) =>
								  {
									  // The local status changes only when the upload succeeds,
									  // but onDone is called in either case.
									  if (result.success)
						  			  {
										  DailyData.MarkRankDirty();
										  var status = GetPlayingStatus();
										  status.isCompleted = true;
										  status.costTime = passSeconds;
										  SavePlayingStatus();
									  }
									  onDone(result);
								  });
	}

	static long _nextRankExipireTime = 0;
	public static void CollectReward(Action<DailyResponse> onDone)
	{
		var status = GetPlayingStatus();
		// Prevents paying twice: the flag is checked before gold is added and is saved right
		// after.
		if (status.isRewardGet)
		{
			Debug.LogError("Can not get reward");
			onDone(new DailyResponse { success = false, error = "Can not get reward" });
			return;
		}
		EconomicData.AddGold(EconomicData.GetDailyPassReward(status.hard));
		status.isRewardGet = true;
		SavePlayingStatus();

		GetDailyDataFromServerNewly(onDone);
	}
    
	public static void GetDailyDataFromServerNewly(Action<DailyResponse> onDone)
	{
        GetDaily(UserData.uid, (rsp) =>
        {
            if (rsp.success)
            {
	            var payload = rsp.payload;
	            // Turns the server's remaining seconds into an absolute deadline; for example,
	            // 3600 s left at time T gives T + 3 600 000.
	            payload.level.expiredUnixTime = TimeUtils.unixTime + payload.level.expiredRestTimeSeconds * 1000;
                Cache(payload);
                RefreshRankExpireTime();
            }
            onDone(rsp);
        });
    }

	public static bool isExpired(DailyResponse.Payload data)
	{
		if (data == null)
		{
			return true;
		}
		if (TimeUtils.unixTime > data.level.expiredUnixTime)
		{
			return true;
		}
		return false;
	}

	public static PlayingStatus GetPlayingStatus()
	{
		if (_playingStatus != null)
			return _playingStatus;
		_playingStatus = IOUtil.DeserializeObjectFromFile<PlayingStatus>();
		return _playingStatus;
	}

	public static PlayingStatus RefreshPlayingStatusIfNeed()
	{
		var payload = GetCachedDailyData();
		if (payload == null)
			return null;
		var playingStatus = GetPlayingStatus();
		// A status saved for a different day is replaced by a fresh one that takes the cached
		// day's index and difficulty.
		if(playingStatus == null || playingStatus.dayIndex != payload.level.dayIndex)
		{
			Debug.LogFormat("Refresh Playing Status.");
			_playingStatus = new PlayingStatus();
			_playingStatus.dayIndex = payload.level.dayIndex;
			_playingStatus.hard = payload.level.hard;
			SavePlayingStatus();
			if (onUpdatePlayingStatus != null)
				onUpdatePlayingStatus(_playingStatus);
		}
		return _playingStatus;
	}

	public static void SavePlayingStatus()
	{
		IOUtil.SerializeObjectToFile(_playingStatus);
	}

	public class PlayingStatus
	{
		public int dayIndex;
		public int hard;
		public bool isCompleted;
		public bool isRewardGet;
		public int costTime;
		public int errorCount;
	}

	public static event UnityEngine.Events.UnityAction<PlayingStatus> onUpdatePlayingStatus;

	public static int hard
	{
		get
		{
			return GetCachedDailyData().level.hard;
		}
	}

	public static int dayIndex
	{
		get
		{
			return GetCachedDailyData().level.dayIndex;
		}
	}

	public static void Cache(DailyResponse.Payload payload)
	{
		// The payload is written to disk before the in-memory copy changes, and the playing status
		// is then checked against the new day.
		IOUtil.SerializeObjectToFile(payload, "DailyPayload");
		_payload = payload;
		RefreshPlayingStatusIfNeed();
	}

	public static Map LoadMap()
	{
		var payload = GetCachedDailyData();
		var question = payload.level.level.questing;
		var answer = payload.level.level.answer;
		var map = new Map();
		map.LoadDefault(question, answer, 0);
		return map;
	}
}
