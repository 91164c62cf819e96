// Stand-in for UnityEngine.Events (Unity's engine, not available here): UnityAction and UnityEvent with
// runtime listeners; a listener that throws is logged and the others still run, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
        internal void Call(params object[] args)
        {
            foreach (var l in listeners.ToArray())
            {
                try { l.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unity's UnityEvent also has RemoveListener; this stub has none, so a listener added here
        /// can be dropped only by RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { Call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// RemoveListener is missing here too, unlike Unity.
        /// </summary>
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
    }
}
