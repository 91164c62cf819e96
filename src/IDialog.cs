/*
 * Base for registered dialogs: showing turns the back key off, and hiding turns it back on.
 */
using UnityEngine;

public abstract class IDialog : MonoBehaviour {

    public virtual void Show()
    {
        ApplicationView.enableKeyback = false;
    }

    public virtual void Hide()
    {
        ApplicationView.enableKeyback = true;
    }
}
