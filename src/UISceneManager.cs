/*
 * Static registry of UIScene objects keyed by GameObject name, with one of them marked current.
 * Scenes register in Awake, unregister in OnDestroy and become current in OnEnable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UISceneManager
{
    static UIScene _current;
    /// <summary>
    /// When nothing is current, or the current scene was destroyed and so compares equal to null,
    /// every UIScene in memory is registered, including inactive ones. The last one active in the
    /// hierarchy becomes current, and the result is null if none is active.
    /// </summary>
    public static UIScene current
    {
        get
        {
            if (_current == null)
            {
                UIScene[] all = Resources.FindObjectsOfTypeAll<UIScene>();
                foreach (UIScene scene in all)
                {
                    RegisterScene(scene);
                }
                for (int i = 0; i < all.Length; i++)
                {
                    if (all[i].gameObject.activeInHierarchy)//actived
                    {
                        SetActiveScene(all[i].name);
                    }
                }
            }
            return _current;
        }
    }
    /// <summary>
    /// 场景栈
    /// </summary>
    static Dictionary<string, UIScene> _scenes = new Dictionary<string, UIScene>();
    /// <summary>
    /// Leaves out entries whose scene was destroyed without unregistering.
    /// </summary>
    public static UIScene[] scenes
    {
        get
        {
            return _scenes.Values.Where<UIScene>(arg => arg != null).ToArray();
        }
    }
    /// <summary>
    /// A second scene with the same name replaces the first, so only one scene per name can be
    /// reached.
    /// </summary>
    public static void RegisterScene(UIScene scene)
    {
        Debug.Log("RegisterScene:" + scene.name);
        if (_scenes.ContainsKey(scene.name))
        {
            _scenes[scene.name] = scene;
        }
        else
        {
            _scenes.Add(scene.name, scene);
        }
    }
    public static void UnregisterScene(UIScene scene)
    {
        Debug.Log("UnRegisterScene:" + scene.name);
        _scenes.Remove(scene.name);
    }
    /// <summary>
    /// Throws for names that were never registered; GetScene below throws KeyNotFoundException in
    /// the same case.
    /// </summary>
    public static void SetActiveScene(string sceneName)
    {
        if (_scenes.ContainsKey(sceneName) == false)
        {
            throw new Exception("Unexist scene:" + sceneName + ",scenecount = " + _scenes.Count);
        }
        _current = _scenes[sceneName];
    }

    public static UIScene GetScene(string sceneName)
    {
        return _scenes[sceneName];
    }
}
