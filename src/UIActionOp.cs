/*
 * A UI action that a coroutine can wait on: it keeps waiting until it is completed or canceled.
 */
using UnityEngine;

public class UIActionOp : CustomYieldInstruction
{
    bool _done;

    public bool isCanceled { get; private set; }

    public override bool keepWaiting { get { return !_done; } }

    public void Complete()
    {
        _done = true;
    }

    public void Cancel()
    {
        isCanceled = true;
        _done = true;
    }
}
