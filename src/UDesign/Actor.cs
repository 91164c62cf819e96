/*
 * Gives a GameObject a list of named actions set up in the inspector and lets code trigger them by
 * id. A Status action becomes the actor's current one: the previous Status action's OnDeactive
 * event runs, the id is switched, and the new action's OnActive event runs. Each Act then ends
 * with the action's own calls, first the persistent calls and then the runtime listeners. Listener
 * helpers look actions up by id and attach either to the action itself or to one of its
 * OnActive/OnDeactive events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UDesign
{
    /// <summary>
    /// One "actor" can hold many "Actions" (Action is simply a name), listens those "Actions", one Action is actived a time,
    /// users can get by "actionID", and the Action changing event has no statu(For example: "HideBegin->HideEnd" contains 2 events, 
    /// one is "OnHide" and another one is "OnVisible"), every Action's active sign event is "OnActive", and the inactive sign event is "OnDeactive".
    /// You can set a actor's Action by calling "Act" function.
    /// </summary>
    public class Actor : MonoBehaviour
    {
        /// <summary>
        /// Drops the entries and with them any runtime listeners attached to them.
        /// </summary>
        void OnDestroy()
        {
            _actions.Clear();
        }

        [SerializeField]
        private List<ActionEntry> _actions = new List<ActionEntry>();

        /// <summary>
        /// Id of the current Status action; it stays null until the first Status action is acted,
        /// and Event actions never change it.
        /// </summary>
        private string _actionID;

        public void Act(string actionID)
        {
            ActionEntry actionEntry = FindActionEntry(actionID);
            if (actionEntry == null)
            {
                Debug.LogError("Unknow actionID:" + actionID);
                return;
            }

            // Event actions skip this block, so they neither deactivate the current action nor
            // become current.
            if (actionEntry.type == ActionType.Status)
            {
                // Acting the already current id runs that entry's OnDeactive and then its OnActive
                // again.
                var current = FindActionEntry(_actionID);
                if (current != null)
                {
                    var deactiveEvent = current.GetEvent(ActionEventType.OnDeactive);
                    if (deactiveEvent != null)
                    {
                        deactiveEvent.Invoke();
                    }
                }

                // The id is switched before OnActive runs, so listeners that read actionID see the
                // new action.
                _actionID = actionID;
                var activeEvent = actionEntry.GetEvent(ActionEventType.OnActive);
                if (activeEvent != null)
                {
                    activeEvent.Invoke();
                }
            }

            // Runs for both action types, after any OnActive event.
            actionEntry.Invoke();
        }

        /// <summary>
        /// Linear search returning the first match, so a duplicate id later in the list is never
        /// reached.
        /// </summary>
        private ActionEntry FindActionEntry(string actionID)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                if (_actions[i].actionID == actionID)
                {
                    return _actions[i];
                }
            }
            return null;
        }

        public bool ContainsAction(string actionID)
        {
            for (int i = 0; i < _actions.Count; ++i)
            {
                if (_actions[i].actionID == actionID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get current action name.
        /// </summary>
        public string actionID { get { return _actionID; } }

        public void AddListener(string actionID, ActionEventType type, UnityAction lis)
        {
            ActionEntry action = FindActionEntry(actionID);
            if (action == null)
            {
                Debug.LogErrorFormat("Can not find action by id = {0}", actionID);
                return;
            }
            // EnsureEvent adds the event if the inspector did not configure it, so a listener can
            // always be attached to a known action.
            var evt = action.EnsureEvent(type);
            evt.onCall += lis;
        }

        public void RemoveListener(string actionID, ActionEventType type, UnityAction lis)
        {
            ActionEntry action = FindActionEntry(actionID);
            if (action == null)
            {
                Debug.LogErrorFormat("Can not find action by id = {0}", actionID);
                return;
            }
            // Unlike AddListener, nothing is created here; a missing event is logged and left
            // alone.
            var evt = action.GetEvent(type);
            if (evt == null)
            {
                Debug.LogErrorFormat("Can not find action, id = {0}, type = {1}", actionID, type);
                return;
            }
            evt.onCall -= lis;
        }

        public void AddActionListener(string actionID, UnityAction lis)
        {
            ActionEntry action = FindActionEntry(actionID);
            if (action == null)
            {
                Debug.LogException(new System.Exception("Can not find action by id = " + actionID), gameObject);
                return;
            }
            // Attaches to the action's own call, which fires on every Act of this id, of either
            // type.
            action.onCall += lis;
        }

        public void RemoveActionListener(string actionID, UnityAction lis)
        {
            ActionEntry action = FindActionEntry(actionID);
            if (action == null)
            {
                Debug.LogException(new System.Exception("Can not find action by id = " + actionID), gameObject);
                return;
            }
            action.onCall -= lis;
        }

        public enum ActionEventType
        {
            OnActive,
            OnDeactive,
        }

        public enum ActionType
        {
            Status,  // Determinate status
            Event,   // Impermanent status
        }

        /// <summary>
        /// One an action.
        /// </summary>
        [System.Serializable]
        public class ActionEntry
        {
            [SerializeField]
            private string _actionID;
            [SerializeField]
            private FunctionGroupPersistent _persistentCalls; // Persistent calls.
            [SerializeField]
            private ActionType _type;

            /// <summary>
            /// GetEvent returns the first entry of a type, so at most one OnActive and one
            /// OnDeactive entry take effect.
            /// </summary>
            [SerializeField]
            private List<ActionEvent> _events; // OnActive, OnDeactive events.

            /// <summary>
            /// Can only add listener to this event at runtime.
            /// </summary>
            public event UnityAction onCall;

            /// <summary>
            /// Persistent calls run before the runtime listeners.
            /// </summary>
            public void Invoke()
            {
                _persistentCalls.Invoke();
                if (onCall != null)
                {
                    onCall.Invoke();
                }
            }

            public string actionID { get { return _actionID; } }
            public ActionType type { get { return _type; } }

            public ActionEvent GetEvent(ActionEventType type)
            {
                for (int i = 0; i < _events.Count; ++i)
                {
                    if (_events[i].type == type)
                    {
                        return _events[i];
                    }
                }
                return null;
            }

            public ActionEvent EnsureEvent(ActionEventType type)
            {
                var evt = GetEvent(type);
                if (evt == null)
                {
                    // A fresh event has no persistent calls; ActionEvent.Invoke skips the null
                    // group.
                    evt = new ActionEvent(type);
                    _events.Add(evt);
                }
                return evt;
            }
        }

        [System.Serializable]
        public class ActionEvent
        {
            [SerializeField]
            private ActionEventType _eventType;
            [SerializeField]
            private FunctionGroupPersistent _persistentCalls; // Persistent calls.

            /// <summary>
            /// Can only add listener to this event at runtime.
            /// </summary>
            public event UnityAction onCall;

            /// <summary>
            /// Leaves _persistentCalls null; the persistentCalls property creates an empty group
            /// the first time it is read.
            /// </summary>
            public ActionEvent(ActionEventType type)
            {
                _eventType = type;
            }

            public ActionEventType type { get { return _eventType; } }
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

            public void Invoke()
            {
                // The null check is needed for events made by EnsureEvent whose persistent group
                // was never read.
                if (_persistentCalls != null)
                {
                    _persistentCalls.Invoke();
                }

                if (onCall != null)
                {
                    onCall.Invoke();
                }
            }

        }
    }
}
