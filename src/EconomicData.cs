/*
 * Gold rules applied to UserData.gold: costs, rewards and balance checks.
 */
using UnityEngine;

public class EconomicData
{
    public static bool CostIfEnough(int gold)
    {
        // Deducts only when the balance covers the cost. For example, with 150 gold a cost of 200
        // leaves 150 and returns false.
        if (UserData.gold >= gold)
        {
            UserData.gold -= gold;
            return true;
        }
        return false;
    }

    public static bool HasEnough(int gold)
    {
        return UserData.gold >= gold;
    }

    public static int GetShowAnswerCost(int hard)
    {
        return (hard + 1) * 100;
    }

    public static int GetHelpCost(int helpCount)
    {
        // Grows by 2 for each earlier help, giving 1, 3, 5 and so on.
        return 1 + helpCount * 2;
    }

    public static void AddGold(int gold)
    {
        UserData.gold += gold;
    }

    public static int GetDailyPassReward(int hard)
    {
        // Hard 0 pays 100 and hard 2 pays 300.
        return (hard+1)*100;
    }

    public static int goldRewardOnline
    {
        get
        {
            return 50;
        }
    }
}
