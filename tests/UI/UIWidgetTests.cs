/*
 * Tests three UI components in a running engine: a paged scroll that snaps to a page after a drag,
 * a canvas scaler helper that chooses which side to match, and a two-state button. Each test
 * builds its objects while inactive, sets their fields, and then activates them, so setup code
 * sees the finished configuration. It then waits real frames or seconds before asserting on the
 * settled state.
 */
using System.Collections.Generic;
using System.Linq;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Records each page index the scroll reports through the component interface, in arrival order, so
/// the test can compare it with the UnityEvent listener.
/// </summary>
public class PageFixedLog : MonoBehaviour, FixedRectScroll.IPageFixed
{
    public readonly List<int> pages = new List<int>();
    public void OnPageFixed(int index) { pages.Add(index); }
}

public class UIWidgetTests : EngineTest
{
    // The level pages' scroll view: five 300-wide pages in a 300-wide viewport.
    static FixedRectScroll PageScroll()
    {
        // The object is built inactive so the scroll components wake only after the content size
        // and page count are set. The scrollable range is 1500 - 300 = 1200, so page n sits at
        // normalized position n / 4.
        var go = UI("Scroll");
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(300, 400);
        var content = (RectTransform)UI("Content", go.transform).transform;
        content.sizeDelta = new Vector2(1500, 400);
        go.AddComponent<ScrollRect>().content = content;
        var scroll = go.AddComponent<FixedRectScroll>();
        scroll.fixedItemCount = 5;
        go.AddComponent<PageFixedLog>();
        go.SetActive(true);
        return scroll;
    }

    static void Release(FixedRectScroll scroll, float x)
    {
        // Setting the position and then raising end-drag simulates a finished drag. The 0.4 second
        // wait lets the snap animation finish before callers assert.
        scroll.scrollRect.horizontalNormalizedPosition = x;
        ExecuteEvents.Execute(scroll.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.endDragHandler);
        Seconds(0.4f);
    }

    [Fact]
    public void FixedRectScrollSettlesOnThePageTheDragHeadsFor()
    {
        var scroll = PageScroll();
        var fixedPages = new List<int>();
        scroll.onPageFixed.AddListener(fixedPages.Add);
        Assert.Equal(0, scroll.scrollRect.horizontalNormalizedPosition, 3);

        scroll.LocateToImmediately(2);
        Assert.Equal(0.5f, scroll.scrollRect.horizontalNormalizedPosition, 3);
        // From page 2 at 0.5, releasing at 0.6 heads right and settles on 0.75 (page 3). Releasing
        // at 0.7 after that heads left from 0.75 and returns to 0.5, even though 0.75 is nearer.
        Release(scroll, 0.6f);
        Assert.Equal(0.75f, scroll.scrollRect.horizontalNormalizedPosition, 3);
        Release(scroll, 0.7f);
        Assert.Equal(0.5f, scroll.scrollRect.horizontalNormalizedPosition, 3);
        Release(scroll, 0.5f);
        scroll.LocateTo(4);
        Seconds(0.4f);
        Release(scroll, 1.1f);
        Assert.Equal(1f, scroll.scrollRect.horizontalNormalizedPosition, 3);
        // Six moves give five entries. The immediate jump reports page 2, the release at 0.5 with
        // no movement reports nothing, and the release past the end at 1.1 clamps to page 4 and
        // reports it again.
        Assert.Equal(new[] { 2, 3, 2, 4, 4 }, fixedPages);
        Assert.Equal(fixedPages, scroll.GetComponent<PageFixedLog>().pages);
    }

    [Fact]
    public void CanvasResolutionMatchesTheSideThatIsShortOfTheReference()
    {
        // The reference is 1080x1920. For 1080x2340 the width ratio is 1 against a height ratio of
        // 1.22, so width is short and match is 0. For 1440x1920 it is 1.33 against 1, so height is
        // matched with 1.
        foreach (var (w, h, match) in new[] { (1080, 2340, 0f), (1440, 1920, 1f) })
        {
            Screen.width = w;
            Screen.height = h;
            var canvas = UI("Canvas");
            canvas.SetActive(false);
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            canvas.AddComponent<CanvasResolution>();
            canvas.SetActive(true);
            Assert.Equal(match, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
        }
    }

    [Fact]
    public void ToggleButtonSwitchesOnClickAndRaisesItsActions()
    {
        var go = UI("Sound", null, typeof(Image), typeof(Button));
        go.SetActive(false);
        var toggle = go.AddComponent<ToggleButton>();
        var knob = UI("Knob", go.transform, typeof(Image));
        var on = UI("On", go.transform, typeof(Text));
        var off = UI("Off", go.transform, typeof(Text));
        var onPos = (RectTransform)UI("OnPos", go.transform).transform;
        var offPos = (RectTransform)UI("OffPos", go.transform).transform;
        onPos.anchoredPosition = new Vector2(30, 0);
        offPos.anchoredPosition = new Vector2(-30, 0);
        Set(toggle, "_toggle", knob.GetComponent<Image>()); Set(toggle, "_onText", on.GetComponent<Text>()); Set(toggle, "_offText", off.GetComponent<Text>());
        Set(toggle, "onPosition", onPos); Set(toggle, "offPosition", offPos); Set(toggle, "_onColor", Color.green); Set(toggle, "_offColor", Color.gray);
        var actions = new List<string>();
        toggle.onAction.AddListener(() => actions.Add("on"));
        toggle.offAction.AddListener(() => actions.Add("off"));
        go.SetActive(true);
        // The button starts on, and starting raises the on action once, which is the first "on" in
        // the final list.
        Frames(1);
        Seconds(0.3f);
        Assert.True(toggle.isOn);
        Assert.Equal(new Vector2(30, 0), ((RectTransform)knob.transform).anchoredPosition);

        Click(go);
        Seconds(0.3f);
        Assert.False(toggle.isOn);
        Assert.Equal(new Vector2(-30, 0), ((RectTransform)knob.transform).anchoredPosition);
        Assert.Equal(Color.gray, go.GetComponent<Image>().color);
        Assert.True(off.activeSelf && !on.activeSelf);

        // While inactive, setting false again changes nothing and raises no action. Setting true
        // updates the color at once and raises "on".
        go.SetActive(false);
        toggle.isOn = false;
        toggle.isOn = true;
        Assert.Equal(Color.green, go.GetComponent<Image>().color);
        Assert.Equal(new[] { "on", "off", "on" }, actions);
    }
}
