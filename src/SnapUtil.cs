/// <summary>
/// Routes snapshot save, check, delete and load to the daily or the normal store. In daily mode
/// snapshots are keyed by day index and daily difficulty; otherwise by the current difficulty and
/// sub-level. Restore hands the loaded board to GameController. In daily mode, delete checks for a
/// snapshot first; in normal mode it calls delete directly.
/// </summary>
public class SnapUtil
{
    public static void TakeSnap()
    {
        Map map = GameController.map;
        if (UserData.isDailyMode) {
            UserData.SaveMapToSnapDailyMode(map, DailyData.dayIndex, DailyData.hard);
            return;
        }
        UserData.SaveMapToSnap(map, UserData.currentHardLevel, UserData.currentSubLevel);
    }
    public static bool HasSnap() {
        if (UserData.isDailyMode) {
            return UserData.HasSnapDaily(DailyData.dayIndex, DailyData.hard);
        }
        return UserData.HasSnap(UserData.currentHardLevel, UserData.currentSubLevel);
    }

    public static void DeleteSnapIfExists()
    {
        if (UserData.isDailyMode) {
            if (HasSnap()) {
                UserData.DeleteSnapDaily(DailyData.dayIndex, DailyData.hard);
            }
            return;
        }
        UserData.DeleteSnap(UserData.currentHardLevel, UserData.currentSubLevel);
    }

    public static void Restore() {
        if (UserData.isDailyMode) {
            GameController.RestoreTo(UserData.LoadMapFromSnapDaily(DailyData.dayIndex, DailyData.hard));
        } else {
            GameController.RestoreTo(UserData.LoadMapFromSnap(UserData.currentHardLevel, UserData.currentSubLevel));
        }

    }
}
