// Stand-in for UnityEngine.UI.LayoutUtility (Unity's engine, not available here): an element's preferred size
// as Unity reads it from its layout elements: a LayoutElement's max(min, preferred) wins over a Text's size.
using System;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect) { return Get(rect, e => Mathf.Max(e.minWidth, e.preferredWidth), t => t.preferredWidth); }
        public static float GetPreferredHeight(RectTransform rect) { return Get(rect, e => Mathf.Max(e.minHeight, e.preferredHeight), t => t.preferredHeight); }

        static float Get(RectTransform rect, Func<LayoutElement, float> ofElement, Func<Text, float> ofText)
        {
            float result = -1;
            foreach (var e in rect.GetComponents<LayoutElement>())
                if (e.enabled && !e.ignoreLayout) result = Mathf.Max(result, ofElement(e));
            if (result >= 0) return result;
            var text = rect.GetComponent<Text>();
            return text != null && text.enabled ? ofText(text) : 0;
        }
    }
}
