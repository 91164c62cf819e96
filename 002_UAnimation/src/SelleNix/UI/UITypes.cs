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
    }

    public enum UIEventType
    {
        OnShowBegin,
        OnShowEnd,
        OnHideBegin,
        OnHideEnd,
        OnFocused,
        OnLostFocus,
    }

    public delegate void UIStackUpdate(UIStackUpdateArgs args);
}
