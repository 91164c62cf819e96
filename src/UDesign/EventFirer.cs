/*
 * Groups named events, each running its serialized persistent function group and then an optional
 * runtime delegate. EventGroup looks entries up by name with a linear search and creates them on
 * demand through EnsureEntry. EventFirer exposes a group on a GameObject, so a name passed to Fire
 * runs the matching entry's calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UDesign
{
    [Serializable]
    public class EventGroup
    {
        [SerializeField]
        private List<EventEntry> _eventList = new List<EventEntry>();

        public void Clear()
        {
            _eventList.Clear();
        }

        public int Count { get { return _eventList.Count; } }

        public bool Contains(string eventName)
        {
            for (int i = 0; i < _eventList.Count; ++i)
            {
                if (_eventList[i].eventName == eventName)
                {
                    return true;
                }
            }
            return false;
        }

        public EventEntry FindEntry(string eventName)
        {
            for (int i = 0; i < _eventList.Count; ++i)
            {
                // First match wins; a second entry with the same name is never returned.
                if (_eventList[i].eventName == eventName)
                {
                    return _eventList[i];
                }
            }
            return null;
        }

        public EventEntry EnsureEntry(string eventName)
        {
            EventEntry entry = FindEntry(eventName);
            if (entry == null)
            {
                entry = new EventEntry(eventName);
                // Appended only when the name is absent, which keeps names unique when entries are
                // added through this method.
                _eventList.Add(entry);
            }
            return entry;
        }

        public void InvokeEvent(string eventName)
        {
            EventEntry entry = FindEntry(eventName);
            // Unknown names are ignored without logging.
            if (entry != null)
            {
                entry.Invoke();
            }
        }
    }

    [Serializable]
    public class EventEntry
    {
        [SerializeField]
        private string _eventName;
        [SerializeField]
        private FunctionGroupPersistent _persistentCalls; // Persistent calls.
        /// <summary>
        /// Not marked for serialization, so only the persistent calls survive saving.
        /// </summary>
        private UnityAction _runtimeCall;

        public EventEntry(string eventName)
        {
            _eventName = eventName;
        }
        public string eventName { get { return _eventName; } }
        public FunctionGroupPersistent persistentCalls
        {
            get
            {
                if (_persistentCalls == null)
                {
                    _persistentCalls = new FunctionGroupPersistent();
                }
                return _persistentCalls;
            }
        }

        /// <summary>
        /// The setter replaces the whole delegate; += through the property reads, combines and
        /// writes back, so earlier listeners are kept.
        /// </summary>
        public UnityAction onCall { get { return _runtimeCall; } set { _runtimeCall = value; } }

        public void Invoke()
        {
            // Reading through the property creates an empty group if needed, so Invoke never meets
            // a null persistent group.
            persistentCalls.Invoke();
            if (onCall != null)
            {
                onCall.Invoke();
            }
        }
    }

    /// <summary>
    /// A event entry object which can contain many events, user can use "Fire" method to fire / active a specifier event.
    /// </summary>
    public class EventFirer : MonoBehaviour
    {
        [SerializeField]
        private EventGroup _events = null;

        public void Fire(string eventName)
        {
            // Uses the field directly, so an unknown name is silently skipped by InvokeEvent.
            _events.InvokeEvent(eventName);
        }

        public EventGroup events
        {
            get
            {
                // Created on first read, so code can add entries to an EventFirer that has no
                // serialized group.
                if (_events == null)
                {
                    _events = new EventGroup();
                }
                return _events;
            }
        }

        void OnDestroy()
        {
            _events = null;
        }
    }
}
