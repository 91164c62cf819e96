/*
 * Pages a UIScene loads when they are not its children: the Resources paths of page prefabs, each found
 * by the page's name, the last part of its path.
 */
using UnityEngine;

public class DynamicUIPageCollection : ScriptableObject
{
    [SerializeField]
    string[] _assetPaths = new string[0];

    /// <summary>
    /// An empty string when no path ends with the name.
    /// </summary>
    public string FindAssetPath(string name)
    {
        foreach (var path in _assetPaths)
        {
            if (path.Substring(path.LastIndexOf('/') + 1) == name)
            {
                return path;
            }
        }
        return "";
    }
}
