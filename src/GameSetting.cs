/*
 * Stores the cell background toggle in PlayerPrefs as 1 or 0, with on as the default.
 */
using UnityEngine;

public class GameSetting
{
    public static bool enableCellBackground
    {
        get
        {
            return PlayerPrefs.GetInt("setting_enable_cell_color", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("setting_enable_cell_color", value ? 1 : 0);
        }
    }
}
