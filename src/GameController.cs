/*
 * Static controller that holds the current map and the game flags and drives a game from start to
 * end. StartLevel and StartToday load a map, set the dirty flag and raise onStart; UI components
 * subscribe to the static events and redraw from the shared map. Saving, resetting and answer
 * display all return early in daily mode. Help fills a cell and can end the game. EndGame fills
 * EndDialog.cfg before it pushes the EndDialog view, which reads that config.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using SelleNix.UI;

/// <summary>
/// 游戏的中央控制器
/// </summary>
public class GameController
{
    public static event System.Action onStart;
    public static event System.Action onRestore;
    public static event System.Action<int> onTryStart;
    public static event System.Action onGameEnd;
    public static event System.Action onHelp;
    public static event System.Action<Map.Cell> onCellUpdate;
    
    
    /// <summary>
    /// Error limit per difficulty, indexed 0 to 4 by currentHardLevel; for example, difficulty 2
    /// allows 6 errors. StartLevel never raises the difficulty above 4, which keeps the index in
    /// range.
    /// </summary>
    private static int[] MaxErrorCounts = new int[] {10, 8, 6, 4, 3};

    public static int MaxErrorCount => MaxErrorCounts[UserData.currentHardLevel];
    
    public static event System.Action<bool> onMarkModeUpdate;
    private static bool _markMode;
    /// <summary>
    /// The setter raises onMarkModeUpdate on every assignment, even when the value does not change.
    /// </summary>
    public static bool markMode
    {
        get => _markMode;
        set
        {
            _markMode = value;
            onMarkModeUpdate?.Invoke(value);
        }
    }
    
    /// <summary>
    /// 当前游戏的地图
    /// </summary>
    public static Map map { get; set; }

    /// <summary>
    /// Lets other classes raise onCellUpdate, since an event can only be invoked inside the class
    /// that declares it.
    /// </summary>
    public static void InvokeCellUpdate(Map.Cell cell)
    {
        onCellUpdate?.Invoke(cell);
    }
    
    /// <summary>
    /// 保存自己当前的状态
    /// </summary>
    public static void SaveCurrent()
    {
        // Daily puzzles are never written to a level save slot.
        if (UserData.isDailyMode)
        {
            return;
        }
        
        UserData.SaveMapToLevel(map, UserData.currentHardLevel, UserData.currentSubLevel);
    }
    /// <summary>
    /// 重置当前的数据
    /// </summary>
    public static void ResetCurrentLevel()
    {
        if (UserData.isDailyMode)
        {
            return;
        }
        
        // Clears the answer flag and timer, reloads the default puzzle, writes it over the old
        // save and drops the snapshot. Unlike StartLevel, it neither sets the dirty flag nor
        // raises onStart.
        isAnswerVisible = false;
        UserData.currentCostTime = 0;
        map = LevelDataLoader.LoadDefault(UserData.currentHardLevel, UserData.currentSubLevel);
        SaveCurrent();
        SnapUtil.DeleteSnapIfExists();
    }

    public static void Restart()
    {
        if (UserData.isDailyMode)
        {
            StartToday();
        }
        else
        {
            // Zeroes the level's stars before reloading its default puzzle.
            UserData.SetStarCount(UserData.currentHardLevel, UserData.currentSubLevel, 0);
            StartLevel(UserData.currentSubLevel, true);
        }
    }

    /// <summary>
    /// 启动今日挑战
    /// </summary>
    public static void StartToday()
    {
        UserData.isDailyMode = true;
        map = DailyData.LoadMap();
        UserData.currentHardLevel = DailyData.hard;
        SnapUtil.DeleteSnapIfExists();
        // The dirty flag makes GameUI.OnShow rerun OnGameStart, which then clears it.
        _isLevelDataDirty = true;
        
        onStart?.Invoke();
    }
    
    public static void StartLevel(int subLevel, bool forceRestart = false)
    {
        UserData.isDailyMode = false;
        // An index past the last sublevel moves to sublevel 0 of the next difficulty; at
        // difficulty 4 it is clamped to the last sublevel. Example: sublevel 20 of a 20-level
        // difficulty 1 becomes difficulty 2, sublevel 0.
        if (subLevel >= UserData.GetSubLevelCount(UserData.currentHardLevel))
        {
            if (UserData.currentHardLevel < 4)
            {
                UserData.currentHardLevel += 1;
                subLevel = 0;
            }
            else
            {
                subLevel = UserData.GetSubLevelCount(UserData.currentHardLevel) - 1;
            }
        }

        UserData.currentSubLevel = subLevel;

        // A forced restart loads the default puzzle and resets the timer and snapshot; otherwise
        // the saved progress is loaded.
        if (!forceRestart)
        {
            map = LevelDataLoader.LoadSave(UserData.currentHardLevel, subLevel);
        }
        else
        {
            map = LevelDataLoader.LoadDefault(UserData.currentHardLevel, subLevel);
            UserData.currentCostTime = 0;
            SnapUtil.DeleteSnapIfExists();
        }
        _isLevelDataDirty = true;
        isAnswerVisible = false;
        onStart?.Invoke();
    }

    /// <summary>
    /// 提示：在选中的格子填入正确数字，已填对时填第一个没填对的格子
    /// </summary>
    public static void Help()
    {
        var cell = NumberSelector.selectedCell;
        // When nothing is selected or the selection is already correct, the first wrong cell in
        // list order is filled instead.
        if (cell == null || cell.userValue == cell.number)
        {
            cell = map.cells.Find(c => c.userValue != c.number);
        }

        cell.userValue = cell.number;
        InvokeCellUpdate(cell);
        // The raised count feeds HelpButton's cost, which recalculates on onHelp.
        map.helpUseCount += 1;
        onHelp?.Invoke();
        if (map.isWin)
        {
            EndGame(true);
        }
    }

    private static bool _isLevelDataDirty = false;
    public static bool isLevelDataDirty
    {
        get => _isLevelDataDirty;
        set => _isLevelDataDirty = value;
    }

    /// <summary>
    /// Swaps the map without setting the dirty flag or raising onStart; GameUI.OnRestore only
    /// rebinds the renderer.
    /// </summary>
    public static void RestoreTo(Map map)
    {
        GameController.map = map;
        onRestore?.Invoke();
    }
    
    public static event UnityAction<bool> onAnswerVisibleChanged;
    
    public static void GotAnswer()
    {
        if (UserData.isDailyMode)
        {
            return;
        }

        //显示了说明看答案了
        map.gotAnswer = true;
        // The flag is saved at once rather than waiting for the next SaveCurrent.
        UserData.SaveMapToLevel(map, UserData.currentHardLevel, UserData.currentSubLevel);
    }
    
    /// <summary>
    /// 当前是否显示了最终答案
    /// </summary>
    public static bool isAnswerVisible { get; private set; } = false;

    /// <summary>
    /// 显示答案
    /// </summary>
    public static void ShowAnswer()
    {
        if (UserData.isDailyMode)
        {
            return;
        }

        // Guards keep repeated calls from raising onAnswerVisibleChanged again.
        if (isAnswerVisible)
        {
            return;
        }
        isAnswerVisible = true;
        onAnswerVisibleChanged?.Invoke(true);

    }

    /// <summary>
    /// 隐藏答案
    /// </summary>
    public static void HideAnswer()
    {
        if (UserData.isDailyMode)
        {
            return;
        }
        
        if (!isAnswerVisible)
        {
            return;
        }
        isAnswerVisible = false;
        onAnswerVisibleChanged?.Invoke(false);
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public static void EndGame(bool isWin)
    {
        // Raised first; GameUI stops its timer here, so currentCostTime is final when the score is
        // computed below.
        onGameEnd?.Invoke();
        
        NumberSelector.selectedCell = null;
        
        if (isWin)
        {
            AudioController.Play("win");
        }
        else
        {
            AudioController.Play("lose");
        }

        if (UserData.isDailyMode)
        {
            // In daily mode the score and gold are always calculated and stored, but the dialog
            // shows zero for both on a loss.
            var star = ScoreUtil.CalculateScore(UserData.currentCostTime, 0, UserData.currentHardLevel);
            int goldGet = ScoreUtil.CalculateGoldGet(star, UserData.currentHardLevel);
            UserData.currentStar = star;
            
            EndDialog.cfg = new EndDialog.Config()
            {
                isWin = isWin,
                starCount =  isWin ? star : 0,
                costTime = UserData.currentCostTime,
                goldGetNum = isWin ? goldGet : 0,
            };
        }
        else
        {

            if (isWin)
            {
                //记录最佳时间
                var bestTime = UserData.GetBestTime(UserData.currentHardLevel, UserData.currentSubLevel);
                var costTime = UserData.GetCostTime(UserData.currentHardLevel, UserData.currentSubLevel);
                
                // A best time of 0 means none is recorded yet, so the first win always sets it.
                if (costTime < bestTime || bestTime == 0)
                {
                    UserData.SetBestTime(UserData.currentHardLevel, UserData.currentSubLevel, costTime);
                }
            }
            
            if (isWin)
            {
                UserData.SaveMapToLevel(map, UserData.currentHardLevel, UserData.currentSubLevel);
                
                var star = ScoreUtil.CalculateScore(UserData.currentCostTime, 0, UserData.currentHardLevel);
                int goldGet = ScoreUtil.CalculateGoldGet(star, UserData.currentHardLevel);
                // Only finishing the last unlocked level earns gold; replays still get stars.
                if (!UserData.isLastUnlockedLevel)
                {
                    goldGet = 0;
                }
                UserData.currentStar = star;
                
                EndDialog.cfg = new EndDialog.Config()
                {
                    isWin = isWin,
                    starCount =  star,
                    costTime = UserData.currentCostTime,
                    goldGetNum = goldGet,
                };
            }
            else
            {
                EndDialog.cfg = new EndDialog.Config()
                {
                    isWin = isWin,
                    starCount = 0,
                    costTime = UserData.currentCostTime,
                    goldGetNum = 0,
                };
            }
        }
        
        // Pushed additively onto the "main" stack after EndDialog.cfg is set.
        UIStack.Find("main", true).PushView("EndDialog", PushMode.Additive, null);
    }
}
