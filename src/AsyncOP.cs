/*
 * A one-shot completion signal a coroutine can yield on. keepWaiting stays true until Complete
 * runs, which sets the flag and fires the stored callbacks. Callbacks added after that run at
 * once.
 */
using System;
using UnityEngine;

/// <summary>
/// 异步操作
/// </summary>
public class AsyncOP : CustomYieldInstruction 
{
    bool _isCompleted;
    Action _onCompleted;
    public AsyncOP()
    {
        _isCompleted = false;
    }

    public void AddOnCompleted(Action onCompleted)
    {
        if (_isCompleted) onCompleted();
        else _onCompleted += onCompleted;
    }

    public void RemoveOnCompleted(Action onCompleted)
    {
        _onCompleted -= onCompleted;
    }

    /// <summary>
    /// 用于实现yield return对象
    /// </summary>
    public override bool keepWaiting
    {
        get
        {
            return !_isCompleted;
        }
    }

    /// <summary>
    /// 标为完成
    /// </summary>
    public void Complete()
    {
        // Later calls return here, so callbacks fire only once.
        if (_isCompleted) return;
        _isCompleted = true;
        if(_onCompleted!= null)_onCompleted();
    }

    object _value;
    public void Complete(object value){
        // Stored before Complete so callbacks can already read result.
        _value=value;
        Complete();
    }

    public object result{
        get{
            return _value;
        }
    }
}
