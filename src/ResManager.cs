/*
 * Reuses UnlockText labels. A request takes one from the pool, or instantiates the prefab when the
 * pool is empty; a release returns the label to the pool.
 */
using MS.CommonUtils;
using UnityEngine;
using UnityEngine.UI;

public static class ResManager 
{
    static ObjectPool<Text> _unlockTxtPool = new ComponentPool<Text>("UnlockTextPool");
    public static Text RequestUnlokText()
    {
        if (_unlockTxtPool.Count == 0)
        {
            return UAssets.LoadInstantiate<Text>("Assets/Prefabs/UnlockText.prefab");
        }
        else
        {
            return _unlockTxtPool.Request();
        }
    }

    public static void ReleaseUnlockText(Text txt)
    {
        _unlockTxtPool.Release(txt);
    }
}
