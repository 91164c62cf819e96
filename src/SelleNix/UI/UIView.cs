using UnityEngine;

namespace SelleNix.UI
{
    /// <summary>
    /// A view of a UIStack: a child of the stack's object, pushed and popped by its name. The stack sets
    /// isVisible while the view is shown, and sends its UIEvents to the IUIEventListeners on this object.
    /// </summary>
    public class UIView : MonoBehaviour
    {
        public bool isVisible { get; internal set; }
    }
}
