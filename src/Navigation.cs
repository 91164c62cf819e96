/*
 * Keeps a name-keyed registry of scene objects and a stack of scene names. Push hides the current
 * top and shows the new scene; Pop hides the top and shows the one beneath it, quitting the
 * application when none is left. Each transition passes the from and to names in a BundleData and
 * then raises onSceneChanged with the same pair.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Navigation
{

    public class BundleData
    {
        public string fromScene;
        public string toScene;
    }

    public abstract class IScene : MonoBehaviour
    {
        public abstract void OnShow(BundleData data);

        public abstract void OnHide(BundleData data);
    }
    public static event Action<string, string> onSceneChanged;
    public static void Register(string sceneName, IScene scene)
    {
        // Dictionary.Add throws on a duplicate name, so each scene name can be registered only
        // once.
        _scene.Add(sceneName, scene);
    }

    public static void HideAll()
    {
        foreach (var key in _scene.Keys)
        {
            _scene[key].gameObject.SetActive(false);
        }
    }

    static Dictionary<string, IScene> _scene = new Dictionary<string, IScene>();
    static Stack<string> _sceneStack = new Stack<string>();

    public static void Push(string sceneName)
    {
        string fromSceneName = null;
        IScene lastScene = null;
        BundleData data = new BundleData();
        data.toScene = sceneName;
        if (_sceneStack.Count > 0)
        {
            lastScene = _scene[_sceneStack.Peek()];
            fromSceneName = _sceneStack.Peek();
            data.fromScene = fromSceneName;
        }
        if (lastScene != null)
        {
            lastScene.OnHide(data);
        }
        // Runs before the push, so Navigation.Peek inside OnShow still returns the previous scene;
        // an unregistered name throws here and leaves the stack unchanged.
        _scene[sceneName].OnShow(data);
        _sceneStack.Push(sceneName);
        if (onSceneChanged != null)
        {
            onSceneChanged(fromSceneName, sceneName);
        }
    }

    public static string Peek()
    {
        if (_sceneStack.Count == 0)
        {
            return null;
        }
        return _sceneStack.Peek();
    }

    public static void Pop()
    {
        string lastSceneName = null;
        string nextSceneName = null;
        IScene lastScene = null;
        IScene nextScene = null;
        BundleData data = new BundleData();
        if (_sceneStack.Count > 0)
        {
            lastSceneName = _sceneStack.Peek();
            // The name is popped before OnHide runs, so Peek inside OnHide already returns the
            // scene being revealed.
            lastScene = _scene[_sceneStack.Pop()];
            data.fromScene = lastSceneName;
        }
        if (_sceneStack.Count > 0)
        {
            nextSceneName = _sceneStack.Peek();
            nextScene = _scene[_sceneStack.Peek()];
            data.toScene = nextSceneName;
        }
        if (lastScene != null)
        {
            lastScene.OnHide(data);
        }
        if (nextScene != null)
        {
            nextScene.OnShow(data);
        }
        else
        {
            // When the stack ends up empty, including a Pop with nothing pushed, the app quits and
            // the event still fires, with null for any missing name.
            Application.Quit();
        }
        if (onSceneChanged != null)
        {
            onSceneChanged(lastSceneName, nextSceneName);
        }
    }
}
