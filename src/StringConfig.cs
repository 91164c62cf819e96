/*
 * Looks up a key in the localization module named default.
 */
using ULocalization;
using UnityEngine;

public class StringConfig
{
    public static string GetString(string key)
    {
        return Localize.GetModule("default").Get(key);
    }
}
