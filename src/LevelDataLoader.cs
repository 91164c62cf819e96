/*
 * Builds a Map for a difficulty and sublevel, either from the bundled level text or from a saved
 * file.
 */
using System.IO;
using UnityEngine;

public class LevelDataLoader
{
    public static Map LoadDefault(int hard, int subLevel)
    {
        // Resource path is Levels/<hard>/<subLevel>; line one holds the question and line two the
        // answer.
        var txt = Resources.Load<TextAsset>("Levels/" + hard + "/" + subLevel);
        var questAnswer = txt.text.Split('\n');   //读到的数字矩阵（字符串形式）
        var map = new Map();
        map.LoadDefault(questAnswer[0], questAnswer[1], hard);
        return map;
    }

    public static Map LoadSave(int level, int subLevel)
    {
        // When no save exists yet, the bundled level is loaded instead.
        if(!ExistSave(level, subLevel))
        {
            return LoadDefault(level, subLevel);
        }

        var path = GetSavePath(level, subLevel);
        var txt = File.ReadAllText(path);
        var map = new Map();
        map.LoadSave(txt);
        return map;
    }

    public static bool ExistSave(int hardLevel, int subLevel)
    {
        return File.Exists(GetSavePath(hardLevel, subLevel));
    }

    public static string GetSavePath(int hardLevel, int subLevel)
    {
        // For example, hard 2 and sublevel 15 give storagePath/map_2_15.
        return UserData.storagePath + "/" + "map" + "_" + hardLevel + "_" + subLevel;
    }
}
