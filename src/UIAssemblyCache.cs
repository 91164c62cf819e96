/*
 * Loads UI assemblies from Resources by path: each load puts a new instance of the prefab, named as the
 * prefab, into the current UIScene (AddUI), where it is then found by name. Prefabs are kept once loaded,
 * so a page its UnloadStrategy destroyed comes back without loading again. A null value means the path
 * holds no UI assembly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UIAssemblyCache
{
    static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

    public static UIAssembly Load(string assetPath)
    {
        GameObject prefab;
        if (!_prefabs.TryGetValue(assetPath, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(assetPath);
            _prefabs[assetPath] = prefab;
        }
        return Attach(prefab);
    }

    /// <summary>
    /// Completes with the attached assembly; a prefab not loaded yet is loaded in the background first.
    /// </summary>
    public static AsyncAction LoadAsync(string assetPath)
    {
        var act = new AsyncAction();
        GameObject prefab;
        if (_prefabs.TryGetValue(assetPath, out prefab) && prefab != null)
        {
            act.Complete(Attach(prefab));
        }
        else
        {
            UISceneManager.current.StartCoroutine(LoadRoutine(assetPath, act));
        }
        return act;
    }

    static IEnumerator LoadRoutine(string assetPath, AsyncAction act)
    {
        var request = Resources.LoadAsync<GameObject>(assetPath);
        yield return request;
        var prefab = request.asset as GameObject;
        _prefabs[assetPath] = prefab;
        act.Complete(Attach(prefab));
    }

    static UIAssembly Attach(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        var go = Object.Instantiate(prefab);
        go.name = prefab.name;
        var ui = go.GetComponent<UIAssembly>();
        if (ui == null)
        {
            Object.Destroy(go);
            return null;
        }
        UISceneManager.current.AddUI(ui);
        return ui;
    }
}
