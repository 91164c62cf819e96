/*
 * Keeps one event entry per enum member, keyed by the member's name string rather than its value.
 * Each entry runs its persistent function group and then any runtime listeners added in code.
 * Lookups compare the name stored in each entry with the value's ToString, so entries survive
 * reordering of the enum but not renaming of a member.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UDesign
{
    [Serializable]
    public class EnumableUnityEventsBase
    {
        private Type _enumType;
        internal EnumableUnityEventsBase(Type enumType)
        {
            _enumType = enumType;
        }
        public Type enumType { get { return _enumType; } }
    }

    [Serializable]
    public class EnumableUnityEventEntry
    {
        [SerializeField]
        private string _enumName;
        [SerializeField]
        private FunctionGroupPersistent _evt;

        /// <summary>
        /// Runtime listeners live only in memory and run after the persistent calls.
        /// </summary>
        private UnityAction _runtimeListeners;

        public EnumableUnityEventEntry(Enum enumValue)
        {
            // Only the name is stored; an entry whose member is later renamed no longer matches
            // any value.
            _enumName = enumValue.ToString();
        }

        public string enumName { get { return _enumName; } }

        private FunctionGroupPersistent evt
        {
            get
            {
                if (_evt == null)
                {
                    _evt = new FunctionGroupPersistent();
                }
                return _evt;
            }
        }

        public void Invoke()
        {
            // An entry with no persistent group, as made by EnsureEntry, skips straight to the
            // runtime listeners.
            if (_evt != null)
            {
                _evt.Invoke();
            }
            if (_runtimeListeners != null)
            {
                _runtimeListeners.Invoke();
            }
        }

        public void AddListener(UnityAction action)
        {
            _runtimeListeners += action;
        }

        public void RemoveListener(UnityAction action)
        {
            _runtimeListeners -= action;
        }
    }

    [Serializable]
    public class EnumableUnityEvents<T> : EnumableUnityEventsBase, ISerializationCallbackReceiver
        where T : struct, IConvertible
    {
        [SerializeField]
        protected List<EnumableUnityEventEntry> _entrys = new List<EnumableUnityEventEntry>();

        public EnumableUnityEvents() : base(typeof(T))
        {
        }

        public void OnAfterDeserialize()
        {
        }

        public void OnBeforeSerialize()
        {
        }

        public void Clear()
        {
            _entrys.Clear();
        }

        public int eventCount { get { return _entrys.Count; } }

        public bool Contains(T type)
        {
            for (int i = 0; i < _entrys.Count; ++i)
            {
                // Matches by name; the first matching entry wins, so duplicates further down are
                // ignored.
                if (_entrys[i].enumName == type.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        public EnumableUnityEventEntry GetEntry(T eventType)
        {
            for (int i = 0; i < _entrys.Count; ++i)
            {
                if (_entrys[i].enumName == eventType.ToString())
                {
                    return _entrys[i];
                }
            }
            return null;
        }

        public EnumableUnityEventEntry EnsureEntry(T eventType)
        {
            var ret = GetEntry(eventType);
            if (ret == null)
            {
                // The entry is appended only when no entry has this name, so repeated calls return
                // the same entry.
                ret = new EnumableUnityEventEntry((Enum)Convert.ChangeType(eventType, typeof(Enum)));
                _entrys.Add(ret);
            }
            return ret;
        }

        public void InvokeEvent(T type)
        {
            var evt = GetEntry(type);
            if (evt == null)
            {
                // A missing entry is reported as a warning and nothing is invoked.
                Debug.LogWarning("Can not find event by type = " + type);
                return;
            }
            evt.Invoke();
        }
    }
}
