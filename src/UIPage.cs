/*
 * A UIAssembly that UIScene navigates to: its page groups keep it in their history by URL.
 */
using UDesign;

public class UIPage : UIAssembly
{
    public EnumableUnityEventEntry onShowEnd
    {
        get { return EnsureUIEvent(UIEventType.OnShowEnd); }
    }

    public EnumableUnityEventEntry onHideEnd
    {
        get { return EnsureUIEvent(UIEventType.OnHideEnd); }
    }
}
