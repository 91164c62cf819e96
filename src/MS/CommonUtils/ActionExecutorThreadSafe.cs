using System;
using System.Threading;
using UnityEngine;

namespace MS.CommonUtils
{
    /// <summary>Runs actions queued from any thread on the main thread, in the frame loop.</summary>
    public class ActionExecutorThreadSafe
    {
        public static ActionExecutorThreadSafe Default { get; } = new ActionExecutorThreadSafe();

        SynchronizationContext _mainContext;

        // Binds the executor to the main thread's context; the player runs it before the first scene loads.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Initialize()
        {
            Default._mainContext = SynchronizationContext.Current;
        }

        public void Execute(Action action)
        {
            _mainContext.Post(_ => action(), null);
        }
    }
}
