/*
 * An operation that completes once, with a value. OnCompleted handlers run when it completes, or at
 * once if it already has; a coroutine can yield it.
 */
using System;
using UnityEngine;

public class AsyncAction : CustomYieldInstruction
{
    Action _onCompleted;
    bool _isDone;
    object _value;

    public object value
    {
        get { return _value; }
    }

    public override bool keepWaiting
    {
        get { return !_isDone; }
    }

    public void OnCompleted(Action onCompleted)
    {
        if (_isDone)
        {
            onCompleted();
        }
        else
        {
            _onCompleted += onCompleted;
        }
    }

    public void Complete(object value)
    {
        if (_isDone)
        {
            return;
        }
        _value = value;
        _isDone = true;
        var handlers = _onCompleted;
        _onCompleted = null;
        if (handlers != null)
        {
            handlers();
        }
    }
}
