/*
 * Types for a stack of UI pages: a listener that receives UIEvent values, the ways a page can be
 * pushed, lifecycle event kinds, and a callback for stack updates.
 */
namespace SelleNix.UI
{
    public interface IUIEventListener
    {
        void OnUIEvent(UIEvent evt);
    }

    public enum PushMode
    {
        HideCurrent,
        Additive,
        Replace,
        Pop,
    }

    public enum UIEventType
    {
        OnShowBegin,
        OnShowEnd,
        OnHideBegin,
        OnHideEnd,
        OnFocused,
        OnLostFocus,
        OnShow,
        OnView,
        Initialize,
    }

    public delegate void UIStackUpdate(UIStackUpdateArgs args);
}
