/*
 * Waits for the asset system to initialize and every asset bundle to load, logging errors, then
 * opens the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Boot : MonoBehaviour
{
    void Awake()
    {
    }

    IEnumerator Start()
    {
        yield return UAssets.Initialize();
        yield return UAssets.LoadAllAssetBundles((x) => { Debug.LogError(x); });

        SceneManager.LoadScene("Main");
    }
}
