/*
 * Holds tween settings as Unity-serialized data: duration, easing, delay, time scale, mode, a list
 * of serialized actions and a list of named event senders. The scalar settings are exposed
 * read-only. Actions and event senders can be added, removed or fetched by index, so callers walk
 * them with actionCount or eventSenderCount together with GetAction or GetEventSender. Both lists
 * start empty rather than null, so the counts are usable before anything is added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UAnimation {

    [System.Serializable]
    public class TweenSerialized { 
        [SerializeField]
        private float _duration = 1f;
        [SerializeField]
        private EaseFuncSelector _ease;
        [SerializeField]
        private float _delay;
        [SerializeField]
        private float _timeScale = 1f;
        [SerializeField]
        private TweenMode _mode;
        [SerializeField]
        private List<TweenPlayer.TweenActionSerialized> _actions = new List<TweenPlayer.TweenActionSerialized>();
        [SerializeField]
        private List<TweenEventSender> _events = new List<TweenEventSender>();

        public int actionCount {
            get {
                return this._actions.Count;
            }
        }

        public TweenMode tweenMode {
            get {
                return this._mode;
            }
        }
        public float duration {
            get {
                return this._duration;
            }
        }
        public float delay {
            get {
                return this._delay;
            }
        }
        public float timeScale {
            get {
                return this._timeScale;
            }
        }
        public Tween.EaseFunction easeFunction {
            get {
                return _ease.func;
            }
        } 

        public bool RemoveAction(TweenPlayer.TweenActionSerialized ac) {
            // Removes only the first matching entry, and returns false when the action is not in
            // the list.
            return this._actions.Remove(ac);
        }
        public TweenPlayer.TweenActionSerialized GetAction(int index) {
            // Throws ArgumentOutOfRangeException for any index outside 0 to actionCount - 1.
            return this._actions[index];
        }
        public void AddAction(TweenPlayer.TweenActionSerialized action) {
            // Duplicates are allowed, since the list does no checking.
            this._actions.Add(action);
        }
        public int eventSenderCount {
            get {
                return this._events.Count;
            }
        }
        public bool RemoveEventSender(TweenEventSender evt) {
            return _events.Remove(evt);
        }
        public void AddEventSender(TweenEventSender evt) {
            this._events.Add(evt);
        }
        public TweenEventSender GetEventSender(int index) {
            // Same index range rule as GetAction, bounded by eventSenderCount.
            return this._events[index];
        }        
    }

    [System.Serializable]
    public class TweenEventSender {
        [SerializeField]
        private float _time; 
        [SerializeField]
        private string _eventName;

        public string eventName {
            get {
                return _eventName;
            }
        }
        public float time {
            get {
                return _time;
            }
            set {
                _time = value;
            }
        }
    }
}
