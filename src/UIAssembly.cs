/*
 * A named part of a UIScene's UI, shown and hidden as a whole: Show activates it and raises OnShowEnd,
 * Hide deactivates it and raises OnHideEnd (each only when its state changes). A page's group raises
 * OnPopup when the page leaves its history. Listeners reach the events through EnsureUIEvent.
 */
using System;
using UDesign;
using UnityEngine;

public class UIAssembly : MonoBehaviour
{
    public enum UIEventType
    {
        OnShowEnd,
        OnHideEnd,
        OnPopup,
    }

    [Serializable]
    public class UIEvents : EnumableUnityEvents<UIEventType>
    {
    }

    [SerializeField]
    UIEvents _uiEvents = new UIEvents();

    bool _isShowing;

    public bool isShowing
    {
        get { return _isShowing; }
    }

    public EnumableUnityEventEntry EnsureUIEvent(UIEventType type)
    {
        return _uiEvents.EnsureEntry(type);
    }

    public void Show()
    {
        bool was = _isShowing;
        _isShowing = true;
        gameObject.SetActive(true);
        if (!was)
        {
            EnsureUIEvent(UIEventType.OnShowEnd).Invoke();
        }
    }

    public void Hide()
    {
        bool was = _isShowing;
        _isShowing = false;
        gameObject.SetActive(false);
        if (was)
        {
            EnsureUIEvent(UIEventType.OnHideEnd).Invoke();
        }
    }
}
