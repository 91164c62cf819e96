/*
 * An action tied to a time that fires at most once until Reset; the time is only stored, for
 * callers to compare against.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UDesign;

namespace UAnimation
{
    public class TweenEvent
    {
        float _time;
        Action _action;
        bool _fired;

        public TweenEvent(float time, Action action)
        {
            this._time = time;
            this._action = action;
        }

        public void Reset()
        {
            this._fired = false;
        }

        /// <summary>
        /// Returns true only on the call that runs the action; later calls return false until
        /// Reset.
        /// </summary>
        public bool Invoke()
        {
            if (this._fired)
            {
                return false;
            }
            this._fired = true;
            this._action.Invoke();
            return true;
        }

        public float time { get { return this._time; } }
        public bool fired { get { return this._fired; } }
    }
}
