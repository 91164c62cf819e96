/*
 * A stack of views: the UIView children of this object, by name. PushView puts a view on top:
 * HideCurrent hides the view below, Additive keeps it in sight under the new one, Replace takes its
 * place in the stack. PopView removes the top view and shows the views below that its push had hidden.
 * A view is in sight when every view above it was pushed Additive.
 * Each push or pop sends the IUIEventListeners of the views, in this order: OnLostFocus to the top view
 * it leaves; OnHideBegin, deactivation, OnHideEnd to each view that goes out of sight; activation and
 * Initialize to a pushed view; activation, OnShowBegin, OnShow, OnShowEnd to each view that comes into
 * sight; OnView to a pushed view; OnFocused to the new top view; then onStackUpdate is raised. The user
 * data goes with the events of the pushed view, or of the view a pop uncovers. A push or pop asked for
 * by a listener meanwhile runs when the current one is done. Start hides the child views that are not
 * in the stack and pushes the default view with "__default_show" set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelleNix.UI
{
    public class UIStack : MonoBehaviour
    {
        public const string DefaultShowKey = "__default_show";

        class Entry
        {
            public UIView view;
            public PushMode mode;
        }

        [SerializeField] private string _defaultView;

        readonly List<Entry> _entries = new List<Entry>();
        readonly Queue<Action> _pending = new Queue<Action>();
        bool _running;

        public event UIStackUpdate onStackUpdate;

        public static UIStack Find(string name, bool includeInactive = false)
        {
            var stacks = includeInactive ? Resources.FindObjectsOfTypeAll<UIStack>() : FindObjectsOfType<UIStack>();
            return stacks.FirstOrDefault(s => s.name == name);
        }

        public bool hasCurrentView
        {
            get { return _entries.Count > 0; }
        }

        public UIView currentView
        {
            get { return hasCurrentView ? _entries[_entries.Count - 1].view : null; }
        }

        public UIView FindView(string name)
        {
            foreach (Transform child in transform)
            {
                var view = child.GetComponent<UIView>();
                if (view != null && child.name == name)
                {
                    return view;
                }
            }
            return null;
        }

        void Start()
        {
            foreach (Transform child in transform)
            {
                var view = child.GetComponent<UIView>();
                if (view != null && !_entries.Exists(e => e.view == view))
                {
                    child.gameObject.SetActive(false);
                }
            }
            if (!hasCurrentView && !string.IsNullOrEmpty(_defaultView))
            {
                PushView(_defaultView, PushMode.HideCurrent, new Dictionary<string, object> { { DefaultShowKey, true } });
            }
        }

        public void PushView(string name)
        {
            PushView(name, PushMode.HideCurrent, null);
        }

        public void PushView(string name, PushMode mode)
        {
            PushView(name, mode, null);
        }

        public void PushView(string name, PushMode mode, Dictionary<string, object> userData)
        {
            Run(() =>
            {
                var view = FindView(name);
                if (view == null)
                {
                    Debug.LogErrorFormat("UIStack {0} has no view named {1}", this.name, name);
                    return;
                }
                var from = currentView;
                var covering = mode;
                if (mode == PushMode.Replace && hasCurrentView)
                {
                    covering = _entries[_entries.Count - 1].mode;
                    _entries.RemoveAt(_entries.Count - 1);
                }
                // A view already in the stack moves to the top.
                _entries.RemoveAll(e => e.view == view);
                _entries.Add(new Entry { view = view, mode = covering });
                Apply(from, view, mode, userData);
            });
        }

        public void PopView()
        {
            PopView(null);
        }

        public void PopView(int count)
        {
            Run(() =>
            {
                for (int i = 0; i < count && hasCurrentView; i++)
                {
                    Pop(null);
                }
            });
        }

        public void PopView(Dictionary<string, object> userData)
        {
            Run(() =>
            {
                if (!hasCurrentView)
                {
                    Debug.LogWarningFormat("UIStack {0} is empty: nothing to pop", name);
                    return;
                }
                Pop(userData);
            });
        }

        void Pop(Dictionary<string, object> userData)
        {
            var from = currentView;
            _entries.RemoveAt(_entries.Count - 1);
            Apply(from, null, PushMode.Pop, userData);
        }

        void Run(Action action)
        {
            _pending.Enqueue(action);
            if (_running)
            {
                return;
            }
            _running = true;
            try
            {
                while (_pending.Count > 0)
                {
                    _pending.Dequeue()();
                }
            }
            finally
            {
                _running = false;
            }
        }

        void Apply(UIView from, UIView pushed, PushMode mode, Dictionary<string, object> userData)
        {
            var to = currentView;
            var inSight = new List<UIView>();
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                inSight.Insert(0, _entries[i].view);
                if (_entries[i].mode != PushMode.Additive)
                {
                    break;
                }
            }

            if (from != null && from != to)
            {
                Send(from, UIEventType.OnLostFocus, null);
            }
            foreach (Transform child in transform)
            {
                var view = child.GetComponent<UIView>();
                if (view != null && view.isVisible && !inSight.Contains(view))
                {
                    view.isVisible = false;
                    Send(view, UIEventType.OnHideBegin, null);
                    view.gameObject.SetActive(false);
                    Send(view, UIEventType.OnHideEnd, null);
                }
            }
            if (pushed != null)
            {
                pushed.gameObject.SetActive(true);
                Send(pushed, UIEventType.Initialize, userData);
            }
            bool shown = false;
            foreach (var view in inSight)
            {
                if (view.isVisible)
                {
                    continue;
                }
                var data = view == to ? userData : null;
                shown |= view == to;
                view.isVisible = true;
                view.gameObject.SetActive(true);
                Send(view, UIEventType.OnShowBegin, data);
                Send(view, UIEventType.OnShow, data);
                Send(view, UIEventType.OnShowEnd, data);
            }
            if (pushed != null)
            {
                Send(pushed, UIEventType.OnView, userData);
            }
            if (to != null && to != from)
            {
                Send(to, UIEventType.OnFocused, userData);
            }
            if (onStackUpdate != null)
            {
                onStackUpdate(new UIStackUpdateArgs
                {
                    from = from == null ? null : from.name,
                    to = to == null ? null : to.name,
                    isBack = mode == PushMode.Pop,
                    pushMode = mode,
                    isShowActionPerformed = shown
                });
            }
        }

        static void Send(UIView view, UIEventType type, Dictionary<string, object> userData)
        {
            var evt = new UIEvent(type, userData);
            foreach (var listener in view.GetComponents<IUIEventListener>())
            {
                try
                {
                    listener.OnUIEvent(evt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
