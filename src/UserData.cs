/*
 * Static store for player progress and settings. Most values live in PlayerPrefs under fixed or
 * per-level keys, while level maps and in-progress snapshots are files under the persistent data
 * path. Each difficulty's unlock state is a single number that acts as the index of the furthest
 * playable sub-level; the is... properties read it and UnlockNextSublevel advances it. In daily
 * mode, the current difficulty and cost time are redirected to DailyData, and star writes are
 * skipped.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using UnityEngine;
using SelleNix.UI;

/// <summary>
/// 动态加载游戏数据，保存各种游戏数据。
/// </summary>
public class UserData
{
    /// <summary>
    /// Root folder for map files; the snapshot folder is the snap subfolder beneath it.
    /// </summary>
    private static string _storagePath = UnityEngine.Application.persistentDataPath;

    /// <summary>
    /// 难度等级数量
    /// </summary>
    private static int[] levelCount = new int[] { 3, 3, 3, 3, 3 };
    public static event Action<int> onErrorCountUpdate;
    /// <summary>
    /// Raised by the gold setter with the new total after every write.
    /// </summary>
    public static event Action<int> onGoldUpdate;

    /// <summary>
    /// Runs once, on first use of the class in each session, and writes the tier-0 unlock flag
    /// every time.
    /// </summary>
    static UserData()
    {
        // 解锁第一个关卡
        UnlockHard(0);
    }

    public static bool isCurrentLastLevel
    {
        // True on the final sub-level of the tier; with 3 sub-levels that is index 2.
        get { return currentSubLevel == GetSubLevelCount(currentHardLevel) - 1; }
    }

    public static bool isLastUnlockedLevel
    {
        get {
            // The stored count doubles as the index of the frontier sub-level: with the default 0,
            // sub-level 0 is the last unlocked one.
            var lastUnlockSubLevel = GetUnlockSubLevel(currentHardLevel);
            return currentSubLevel == lastUnlockSubLevel;
        }
    }

    public static bool isAllLevelPassed 
    {
        get {
            // Passes once the stored count reaches the tier size, e.g. 3 of 3.
            return GetUnlockSubLevel(currentHardLevel) >= GetSubLevelCount(currentHardLevel);
        }
    }


    /// <summary>
    /// 难度等级数量
    /// </summary>
    /// <value>The level count.</value>
    public static int hardCount {
        get { return levelCount.Length; }
    }
  
    //获得当前难度下某个关卡的子关卡数量
    public static int GetSubLevelCount(int hardLevel)
    {
        // Out-of-range tiers report 0 sub-levels, so callers get an empty range instead of an
        // index error.
        if (hardLevel >= levelCount.Length)
        {
            return 0;
        }

        if (hardLevel < 0)
        {
            return 0;
        }

        return levelCount[hardLevel];
    }

    public static int endlessTotal {
		get { return PlayerPrefs.GetInt("endless_total", 0);}
		set { PlayerPrefs.SetInt("endless_total", value);}
	}

    public static int playCount
    {
        get { return PlayerPrefs.GetInt("PlayCount", 0);}
        set { PlayerPrefs.SetInt("PlayCount", value);}
    }

    public static int gold
    {
        // A player with no saved value starts with 100 gold.
        get { return PlayerPrefs.GetInt("Gold", 100); }
        set { 
            PlayerPrefs.SetInt("Gold", value);
            if (onGoldUpdate != null)
            {
                onGoldUpdate(value);
            }
        }
    }

    public static string uid
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public static string playerName
    {
        get 
        { 
            return PlayerPrefs.GetString("PlayerName", ""); 
        }
        set 
        {
            // Empty or null names are stored as "No name", so after any assignment hasPlayerName
            // is true.
            if (string.IsNullOrEmpty(value))
            {
                value = "No name";
            }
            PlayerPrefs.SetString("PlayerName", value); 
        }
    }

    public static bool hasPlayerName
    {
        get { return !string.IsNullOrEmpty(playerName); }
    }

    /// <summary>
    /// 随机获取难度和子关卡
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    public static void GetRandomLevel(out int hardLevel, out int subLevel)
    {
        // Random.Range with ints excludes the upper bound, so the current table gives a tier from
        // 0 to 4 and a sub-level from 0 to 2.
        hardLevel = UnityEngine.Random.Range(0, hardCount);
        subLevel = UnityEngine.Random.Range(0, GetSubLevelCount(hardLevel));
    }

    /// <summary>
    /// 难度是否已经解锁
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <returns></returns>
    public static bool IsHardUnlocked(int hardLevel)
    {
        // Reports every tier as unlocked, whatever UnlockHard has stored.
        return true;
    }

    /// <summary>
    /// 解锁难度
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <param name="unlock"></param>
    public static void UnlockHard(int hardLevel, bool unlock = true)
    {
        PlayerPrefs.SetInt("IsHardUnlocked_" + hardLevel, unlock ? 1 : 0);
    }

    /// <summary>
    /// 获取某个难度下已经解锁的子关卡总数
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <returns></returns>
    public static int GetUnlockSubLevel(int hardLevel)
    {
        // Defaults to 0, which still makes sub-level 0 playable.
        return PlayerPrefs.GetInt("UnlockSubLevel_" + hardLevel, 0);
    }

    /// <summary>
    /// 设置解锁的关卡数
    /// </summary>
    /// <param name="hardLevel"></param>
    public static void SetUnlockSubLevel(int hardLevel, int value)
    {
        PlayerPrefs.SetInt("UnlockSubLevel_" + hardLevel, value);
    }

    /// <summary>
    /// 下一个关卡是否已经解锁
    /// </summary>
    /// <returns></returns>
    public static bool IsNextUnlocked()
    {
        var nextHard = currentHardLevel;
        var nextSubLevel = currentSubLevel + 1;
        // On the last sub-level, the next level is sub-level 0 of the following tier, which passes
        // whenever that tier's value is 0 or more. Otherwise sub-level + 1 is compared with the
        // stored value, e.g. tier 0, sub-level 1 with 2 stored gives 2 <= 2, true.
        if (currentSubLevel == GetSubLevelCount(currentHardLevel) - 1)
        {
            //移动到下一次难度
            nextHard = currentHardLevel + 1;
            nextSubLevel = 0;
        }

        return nextSubLevel <= GetUnlockSubLevel(nextHard);
    }

    /// <summary>
    /// 解锁下一关，游戏胜利时检查
    /// </summary>
    public static void UnlockNextSublevel()
    {
        var currentUnlock = GetUnlockSubLevel(currentHardLevel);
        // Advances only when the current sub-level is the frontier, so replaying an earlier one
        // changes nothing: with 1 stored, sub-level 1 gives 2, while sub-level 0 leaves 1.
        if (currentSubLevel == currentUnlock)
        {
            SetUnlockSubLevel(currentHardLevel, currentUnlock + 1);
        }
    }

    /// <summary>
    /// 解锁的关卡数量
    /// </summary>
    public static int totalUnlockCount
    {
        get 
        {
            // Sums the stored values over all five tiers.
            var cnt = 0;
            for (int i = 0; i < levelCount.Length; i++)
            {
                cnt += GetUnlockSubLevel(i);
            }
            return cnt;
        }
    }

    /// <summary>
    /// 当前关卡的星数
    /// </summary>
    public static int currentStar
    {
        set 
        {
            // Star counts are not saved for daily challenges.
            if (isDailyMode) return;
            SetStarCount(currentHardLevel, currentSubLevel, value);
        }
    }

    /// <summary>
    /// 获取某个子关卡的星数
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    /// <returns></returns>
    public static int GetStarCount(int hardLevel, int subLevel)
    {
        return PlayerPrefs.GetInt("StarCount_" + hardLevel + "_" + subLevel, 0);
    }

    /// <summary>
    /// 设置某个子关卡的星数
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    /// <param name="cnt"></param>
    public static void SetStarCount(int hardLevel, int subLevel, int cnt)
    {
        PlayerPrefs.SetInt("StarCount_" + hardLevel + "_" + subLevel, cnt);
    }


    /// <summary>
    /// 当前难度级别
    /// </summary>
    public static int currentHardLevel
    {
        get 
        {
            // In daily mode the tier comes from DailyData and writes are ignored with a warning,
            // while currentSubLevel stays on its PlayerPrefs key.
            if (isDailyMode) return DailyData.hard;
            return PlayerPrefs.GetInt("CurrentHardLevel", 0); 
        }
        set 
        {
            if (isDailyMode)
            {
                Debug.LogWarning("Ingore set current hard in daliy mode");
                return;
            }
            PlayerPrefs.SetInt("CurrentHardLevel", value); 
        }
    }

    public static bool isDailyMode
    {
        // Held only in memory, so it is false at the start of each session.
        get;
        set;
    }

    /// <summary>
    /// 当前子关卡
    /// </summary>
    public static int currentSubLevel
    {
        get { return PlayerPrefs.GetInt("CurrentSubLevel", 0); }
        set { PlayerPrefs.SetInt("CurrentSubLevel", value); }
    }
	
    /// <summary>
    /// 音效开关
    /// </summary>
    public static bool isSoundOn {
        // Sound is on until a value is saved.
        get { return PlayerPrefs.GetInt("IsSoundOn", 1) == 1; }
        set { PlayerPrefs.SetInt("IsSoundOn", value ? 1 : 0); }
    }

    /// <summary>
    /// 当前关卡的通关时间
    /// </summary>
    public static int currentCostTime
    {
        get 
        { 
            // Daily mode reads and writes the time on DailyData's playing status instead of the
            // per-level key.
            if (isDailyMode) return DailyData.GetPlayingStatus().costTime;
            return GetCostTime(currentHardLevel, currentSubLevel); 
        }
        set 
        {
            if (isDailyMode)
            {
                DailyData.GetPlayingStatus().costTime = value;
                return;
            }
            SetCostime(currentHardLevel, currentSubLevel, value); 
        }
    }

    public static int GetCostTime(int hardLevel, int subLevel)
    {
        return PlayerPrefs.GetInt("CostTime_" + hardLevel + "_" + subLevel, 0);
    }

    public static void SetCostime(int hardLevel, int subLevel, int time)
    {
        PlayerPrefs.SetInt("CostTime_" + hardLevel + "_" + subLevel, time);
    }

    /// <summary>
    /// 关卡的最佳通关时间
    /// </summary>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    /// <returns></returns>
    public static int GetBestTime(int hardLevel, int subLevel)
    {
        // Returns 0 when no best time has been stored.
        return PlayerPrefs.GetInt("BestTime_" + hardLevel + "_" + subLevel, 0);
    }

    public static void SetBestTime(int hardLevel, int subLevel, int seconds)
    {
        PlayerPrefs.SetInt("BestTime_" + hardLevel + "_" + subLevel, seconds);
    }

    /// <summary>
    /// 确保存储地点的创建
    /// </summary>
    public static void EnsureStorage()
    {
        if (!Directory.Exists(_storagePath))
        {
            Directory.CreateDirectory(_storagePath);
        }
    }

    private static string snapStoragePath 
    {
        get {
			return _storagePath + "/snap/";
		}
	}

    private static void EnsureSnapStorage()
    {
        if (!Directory.Exists(snapStoragePath))
        {
            Directory.CreateDirectory(snapStoragePath);
        }
    }

    /// <summary>
    /// 保存地图到指定关卡
    /// </summary>
    /// <param name="map"></param>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    public static void SaveMapToLevel(Map map, int hardLevel, int subLevel)
    {
        // The folder is created even for a null map, which then writes nothing; otherwise the
        // bytes from Map.Save are written as-is to map_<tier>_<sub>.
        EnsureStorage();
        if (map == null) return;
        Debug.Log("Save Level == >" + hardLevel + ":" + subLevel + ",to ==>" + _storagePath);
        var content = map.Save();
        System.IO.File.WriteAllBytes(_storagePath + "/map_" + hardLevel + "_" + subLevel, content);
    }

    /// <summary>
    /// 保存地图到临时缓存中
    /// </summary>
    /// <param name="map"></param>
    /// <param name="hardLevel"></param>
    /// <param name="subLevel"></param>
    public static void SaveMapToSnap(Map map, int hardLevel, int subLevel)
    {
        // Unlike SaveMapToLevel there is no null check, so the map must be non-null.
        EnsureSnapStorage();
        var content = map.Save();
        System.IO.File.WriteAllBytes(snapStoragePath + "/map_" + hardLevel + "_" + subLevel, content);
    }

    public static void DeleteSnap(int hardLevel, int subLevel)
    {
        var path = snapStoragePath + "/map_" + hardLevel + "_" + subLevel;
        // Deleting a missing snapshot does nothing.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
       
    }

    public static Map LoadMapFromSnap(int hardLevel, int subLevel)
    {
        // ReadAllText throws when the file is absent; HasSnap tests the same path.
        var content = System.IO.File.ReadAllText(snapStoragePath + "/map_" + hardLevel + "_" + subLevel);
        var map = new Map();
        map.LoadSave(content);
        return map;
    }

    public static bool HasSnap(int hardLevel, int subLevel)
    {
        return System.IO.File.Exists(snapStoragePath + "/map_" + hardLevel + "_" + subLevel);
    }

    /// <summary>
    /// Daily snapshots are keyed by challenge index and tier under dailyMap_ names, separate from
    /// the regular map_ snapshots.
    /// </summary>
    public static void SaveMapToSnapDailyMode(Map map, int dailyIndex, int hardLevel)
    {
        Debug.Log("Save Snap to Daily == >" + dailyIndex + ":" + hardLevel);
        EnsureSnapStorage();
        var content = map.Save();
        System.IO.File.WriteAllBytes(snapStoragePath + "/" + "dailyMap_" + dailyIndex + "_" + hardLevel, content);
    }

    public static Map LoadMapFromSnapDaily(int dailyIndex, int hardLevel)
    {
        // As in LoadMapFromSnap, a missing file throws.
        var content = System.IO.File.ReadAllText(snapStoragePath + "/" + "dailyMap_" + dailyIndex + "_" + hardLevel);
        var map = new Map();
        map.LoadSave(content);
        return map;
    }

    public static bool HasSnapDaily(int dailyIndex, int hardLevel)
    {
        return System.IO.File.Exists(snapStoragePath + "/" + "dailyMap_" + dailyIndex + "_" + hardLevel);
    }

    public static void DeleteSnapDaily(int dailyIndex, int hardLevel)
    {
        // Has no existence check; File.Delete does nothing for a missing file but throws if the
        // snap folder itself is absent.
        System.IO.File.Delete(snapStoragePath + "/" + "dailyMap_" + dailyIndex + "_" + hardLevel);
    }

    public static string storagePath
    {
        get { return _storagePath; }
    }
}
