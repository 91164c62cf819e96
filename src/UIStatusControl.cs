/*
 * Switches a component between named statuses and fires each status's Enter and Leave UnityEvents
 * when the status changes. After deserialization, the serialized status list is turned into a
 * name-to-status dictionary. Each Status likewise rebuilds its event-type map from its serialized
 * entries, so the dictionaries mirror the serialized lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIStatusControl : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// _events is the serialized source and _eventMap is its lookup. EnsureEntry adds to both so
    /// they stay in step and each event type gets at most one entry. OnAfterDeserialize rebuilds
    /// the map and throws if two entries share an event type.
    /// </summary>
    [Serializable]
    public class Status : ISerializationCallbackReceiver
    {
        [SerializeField]
        string _name;
        [SerializeField]
        List<StatusEventEntry> _events = new List<StatusEventEntry>();
        [Obsolete]
        [SerializeField]
        UnityEvent _event;

        Dictionary<StatusEventType, StatusEventEntry> _eventMap = new Dictionary<StatusEventType, StatusEventEntry>();

        public string name
        {
            get
            {
                return _name;
            }
        }
        public int eventCount
        {
            get
            {
                return _eventMap.Count;
            }
        }
        public bool Contains(StatusEventType type)
        {
            return _eventMap.ContainsKey(type);
        }
        public StatusEventEntry EnsureEntry(StatusEventType type)
        {
            if (this._eventMap.ContainsKey(type))
            {
                return _eventMap[type];
            }
            var res = new StatusEventEntry(type);
            _events.Add(res);
            _eventMap.Add(type, res);
            return res;
        }
        /// <summary>
        /// Throws KeyNotFoundException when the type has no entry, so callers check Contains first.
        /// </summary>
        public StatusEventEntry GetEntry(StatusEventType type)
        {
            return _eventMap[type];
        }

        public void OnAfterDeserialize()
        {
            //重建
            _eventMap.Clear();
            foreach (var entry in _events)
            {
                _eventMap.Add(entry.eventType, entry);
            }
        }

        public void OnBeforeSerialize()
        {
        }
    }

    public enum StatusEventType
    {
        Enter,
        Leave
    }
    [Serializable]
    public class StatusEventEntry
    {
        [SerializeField]
        StatusEventType _eventType;
        [SerializeField]
        UnityEvent _event = new UnityEvent();
        [SerializeField]
        string _targetStatus;
        public StatusEventEntry(StatusEventType type)
        {
            this._eventType = type;
        }

        public StatusEventType eventType
        {
            get
            {
                return this._eventType;
            }
        }
        public UnityEvent evt
        {
            get
            {
                return _event;
            }
        }
    }
    [Serializable]
    public class StatusTransition
    {

        [SerializeField]
        string _fromStatus;
        [SerializeField]
        string _toStatus;
        [SerializeField]
        UnityAction _event;
        public StatusTransition(string from, string to)
        {
            this._fromStatus = from;
            this._toStatus = to;
        }

        public string fromStatus
        {
            get
            {
                return _fromStatus;
            }
        }
        public string toStatus
        {
            get
            {
                return _toStatus;
            }
        }
    }
    [SerializeField, HideInInspector]
    List<Status> _statusList;
    Dictionary<string, Status> _statusMap = new Dictionary<string, Status>();
    string _status;
    List<StatusTransition> _transitions = new List<StatusTransition>();
    public string status
    {
        get
        {
            return _status;
        }
    // An unknown name throws before anything changes, and setting the current name does nothing.
    // Otherwise the old name is kept, the new one is stored, and Leave fires for the old name
    // before Enter fires for the new one. On the first set the old value is null, so only Enter
    // fires.
    set
        {
            if (_statusMap.ContainsKey(value) == false)
            {
                throw new Exception("Cant find status:" + value);
            }
            if (_status == value)
            {
                return;
            }
            string fromStatus = _status;
            _status = value;
            InvokeEventByType(fromStatus, StatusEventType.Leave);
            InvokeEventByType(value, StatusEventType.Enter);
        }
    }

    StatusTransition AddTransition(string from, string to)
    {
        StatusTransition t = new StatusTransition(from, to);
        _transitions.Add(t);
        return t;
    }

    /// <summary>
    /// Returns quietly for a null name or a status without an entry of this type. Handlers run
    /// after _status already holds the new value.
    /// </summary>
    private void InvokeEventByType(string statusName, StatusEventType type)
    {
        if (statusName == null)
        {
            return;
        }
        var s = _statusMap[statusName];
        if (s.Contains(type) == false)
        {
            return;
        }
        s.GetEntry(type).evt.Invoke();
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name not in the rebuilt map.
    /// </summary>
    public Status GetStatus(string statusName)
    {
        return _statusMap[statusName];
    }
    public string[] GetAllStatusNames()
    {
        return _statusMap.Keys.ToArray();
    }

    /// <summary>
    /// Duplicate status names make Add throw, so names in _statusList must be unique.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _statusMap.Clear();
        foreach (var status in this._statusList)
        {
            this._statusMap.Add(status.name, status);
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
