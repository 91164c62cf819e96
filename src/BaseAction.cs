/*
 * ScriptableObject asset base for actions played on a target GameObject.
 */
using UnityEngine;

public class BaseAction : ScriptableObject
{
    /// <summary>
    /// Empty by default, so Play does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void Play(GameObject target)
    {
    }
}
