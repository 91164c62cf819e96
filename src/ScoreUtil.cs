/*
 * Stars for a won level: three within the difficulty's par time, two within twice it, else one; each
 * error costs a star, never below one. Gold grows with the stars and the difficulty.
 */
using UnityEngine;

public class ScoreUtil
{
    /// <summary>Par time in seconds for each difficulty.</summary>
    private static readonly int[] ParSeconds = { 300, 480, 720, 1080, 1500 };

    public static int CalculateScore(int costSeconds, int errorCount, int hard)
    {
        var par = ParSeconds[Mathf.Clamp(hard, 0, ParSeconds.Length - 1)];
        var star = costSeconds <= par ? 3 : costSeconds <= par * 2 ? 2 : 1;
        return Mathf.Max(1, star - errorCount);
    }

    public static int CalculateGoldGet(int star, int hard)
    {
        return star * (hard + 1) * 10;
    }
}
