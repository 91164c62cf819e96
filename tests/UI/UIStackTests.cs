/*
 * Checks UIStack. Stack builds a root with five UIView children, each with a ViewLog that records
 * the event type for its view and adds "*" when the event's user data holds "__default_show" as
 * true. Tests check the event order for each push mode and for pops, multi-pops, user data, pushes
 * made from listeners, the Background layout following stack updates, lookup by name, action
 * buttons, and DialogMessage.
 */
using System.Collections.Generic;
using System.Linq;
using SelleNix.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewLog : MonoBehaviour, IUIEventListener
{
    public static readonly List<string> log = new List<string>();
    public void OnUIEvent(UIEvent evt) { log.Add(name + ":" + evt.type + (evt.GetUserData<bool>("__default_show") ? "*" : "")); }
}

public class UIStackTests : EngineTest
{
    public UIStackTests() { ViewLog.log.Clear(); }

    // The main stack as the scene holds it: a canvas object with UIStack, a view per child.
    static UIStack Stack(string name = "main")
    {
        var root = UI(name);
        // MenuPanel becomes the default view, shown after the frame below.
        var stack = Set(root.AddComponent<UIStack>(), "_defaultView", "MenuPanel");
        foreach (var v in new[] { "MenuPanel", "DailyMenu", "RankPanel", "GamePanel", "DialogMessage" })
            UI(v, root.transform, typeof(UIView), typeof(ViewLog));
        Frames(1);
        return stack;
    }

    static string[] Take() { var l = ViewLog.log.ToArray(); ViewLog.log.Clear(); return l; }
    static string[] Shown(UIStack s) { return s.GetComponentsInChildren<UIView>().Select(v => v.name).ToArray(); }

    [Fact]
    public void PushModesAndPopsSendTheirEventsInOrder()
    {
        var stack = Stack();
        // The default view goes through its whole lifecycle, with every event marked "*".
        Assert.Equal(new[] { "MenuPanel:Initialize*", "MenuPanel:OnShowBegin*", "MenuPanel:OnShow*", "MenuPanel:OnShowEnd*", "MenuPanel:OnView*", "MenuPanel:OnFocused*" }, Take());
        Assert.Equal(new[] { "MenuPanel" }, Shown(stack));

        stack.PushView("DailyMenu");
        // A plain push hides the current view completely before the new view starts up.
        Assert.Equal(new[] { "MenuPanel:OnLostFocus", "MenuPanel:OnHideBegin", "MenuPanel:OnHideEnd", "DailyMenu:Initialize", "DailyMenu:OnShowBegin",
            "DailyMenu:OnShow", "DailyMenu:OnShowEnd", "DailyMenu:OnView", "DailyMenu:OnFocused" }, Take());
        // An additive push only takes focus away; DailyMenu stays visible.
        stack.PushView("DialogMessage", PushMode.Additive);
        Assert.Equal("DailyMenu:OnLostFocus", Take()[0]);
        Assert.Equal(new[] { "DailyMenu", "DialogMessage" }, Shown(stack));
        Assert.True(stack.FindView("DailyMenu").isVisible);

        stack.PopView();
        // Popping an additive view gives focus back without showing DailyMenu again.
        Assert.Equal(new[] { "DialogMessage:OnLostFocus", "DialogMessage:OnHideBegin", "DialogMessage:OnHideEnd", "DailyMenu:OnFocused" }, Take());
        stack.PopView();
        // A view shown again after a pop skips Initialize and OnView, which come only when a view
        // is pushed.
        Assert.Equal(new[] { "DailyMenu:OnLostFocus", "DailyMenu:OnHideBegin", "DailyMenu:OnHideEnd",
            "MenuPanel:OnShowBegin", "MenuPanel:OnShow", "MenuPanel:OnShowEnd", "MenuPanel:OnFocused" }, Take());
        Assert.Equal("MenuPanel", stack.currentView.name);
        Assert.Empty(errors);
    }

    [Fact]
    public void ReplaceTakesThePlaceOfTheTopViewAndPopCountUncoversWhatItsPushesHid()
    {
        var stack = Stack();
        stack.PushView("DailyMenu");
        stack.PushView("DialogMessage", PushMode.Additive);
        stack.PushView("GamePanel", PushMode.Replace);
        // GamePanel stands where the additive dialog stood: the view below stays in sight.
        Assert.Equal(new[] { "DailyMenu", "GamePanel" }, Shown(stack));
        Assert.False(stack.FindView("DialogMessage").isVisible);

        // HideCurrent leaves only the new view in sight; the user data marks its events with "*".
        stack.PushView("RankPanel", PushMode.HideCurrent, new Dictionary<string, object> { { "__default_show", true } });
        Assert.Equal(new[] { "RankPanel" }, Shown(stack));
        Assert.Contains("RankPanel:OnView*", Take());
        // The stack is MenuPanel, DailyMenu, GamePanel, RankPanel; popping two leaves DailyMenu on
        // top, and it hides MenuPanel.
        stack.PopView(2);
        Assert.Equal(new[] { "DailyMenu" }, Shown(stack));

        // Popping five when two remain empties the stack.
        stack.PopView(5);
        Assert.False(stack.hasCurrentView);
        Assert.Null(stack.currentView);
        Assert.Empty(Shown(stack));
        stack.PopView();
        stack.PushView("NoSuchView");
        // The extra pop on an empty stack and the unknown name together add exactly one entry to
        // errors.
        Assert.Single(errors);
    }

    [Fact]
    public void PopUserDataGoesToTheUncoveredViewAndPushesFromListenersWaitTheirTurn()
    {
        var stack = Stack();
        stack.PushView("DailyMenu");
        Take();
        // User data passed to a pop reaches the view it uncovers.
        stack.PopView(new Dictionary<string, object> { { "__default_show", true } });
        Assert.Contains("MenuPanel:OnShowBegin*", Take());

        stack.FindView("GamePanel").gameObject.AddComponent<PushOnView>();
        stack.PushView("GamePanel");
        var log = Take();
        // The push made from GamePanel's OnView waits until GamePanel has been focused.
        Assert.True(System.Array.IndexOf(log, "GamePanel:OnFocused") < System.Array.IndexOf(log, "DialogMessage:Initialize"));
        Assert.Equal("DialogMessage", stack.currentView.name);
    }

    public class PushOnView : MonoBehaviour, IUIEventListener
    {
        public void OnUIEvent(UIEvent evt)
        {
            if (evt.type == UIEventType.OnView) this.GetStack().PushView("DialogMessage", PushMode.Additive);
        }
    }

    [Fact]
    public void BackgroundPicksItsLayoutFromTheStackUpdates()
    {
        var stack = Stack();
        var bg = (RectTransform)UI("Background", stack.transform, typeof(Background)).transform;
        var updates = new List<UIStackUpdateArgs>();
        stack.onStackUpdate += updates.Add;

        stack.PushView("DailyMenu");
        // The waits leave time for Background to move into its layout for each view: a bottom
        // inset of 82 for DailyMenu, none for MenuPanel, and a top inset of 160 for RankPanel.
        Seconds(0.6f);
        Assert.Equal(new Vector2(0, 82), bg.offsetMin);
        stack.PushView("DialogMessage", PushMode.Additive);
        stack.PopView();
        Seconds(0.6f);
        Assert.Equal(new Vector2(0, 82), bg.offsetMin);
        // The third update, popping the additive dialog, shows no view again, so no show action
        // runs.
        Assert.False(updates[2].isShowActionPerformed);
        stack.PopView();
        Seconds(0.6f);
        Assert.Equal(Vector2.zero, bg.offsetMin);
        // The fourth update is the pop from DailyMenu back to MenuPanel.
        var back = updates[3];
        Assert.Equal(("DailyMenu", "MenuPanel", true, PushMode.Pop, true), (back.from, back.to, back.isBack, back.pushMode, back.isShowActionPerformed));

        stack.PushView("RankPanel");
        Seconds(0.6f);
        Assert.Equal(new Vector2(0, -160), bg.offsetMax);
        stack.PopView();
        Seconds(0.6f);
        Assert.Equal(Vector2.zero, bg.offsetMax);
    }

    [Fact]
    public void StacksAreFoundByNameAndActionButtonsPushAndPop()
    {
        var stack = Stack();
        var other = Stack("popup");
        other.gameObject.SetActive(false);
        Assert.Same(stack, UIStack.Find("main"));
        // Find skips inactive stacks unless its second argument is true.
        Assert.Null(UIStack.Find("popup"));
        Assert.Same(other, UIStack.Find("popup", true));
        Assert.Null(stack.FindView("Nowhere"));

        var push = UI("Daily", stack.FindView("MenuPanel").transform, typeof(Button), typeof(UIStackActionButton));
        // This button pushes DailyMenu additively, so MenuPanel stays visible under it.
        Set(Set(push.GetComponent<UIStackActionButton>(), "_pushViewName", "DailyMenu"), "_pushMode", PushMode.Additive);
        var pop = UI("Pop", stack.FindView("DailyMenu").transform, typeof(Button), typeof(UIStackActionButton));
        Set(pop.GetComponent<UIStackActionButton>(), "_action", UIStackActionButton.Action.Pop);
        var back = UI("Back", stack.FindView("DailyMenu").transform, typeof(Button), typeof(BackButton));
        Frames(1);
        Click(push);
        Assert.Equal("DailyMenu", stack.currentView.name);
        Assert.True(stack.FindView("MenuPanel").isVisible);
        Frames(1);
        Click(back);
        Assert.Equal("MenuPanel", stack.currentView.name);
        Click(push);
        Click(pop);
        Assert.Equal("MenuPanel", stack.currentView.name);
        // The Pop button hides DailyMenu again, just as BackButton did.
        Assert.False(stack.FindView("DailyMenu").isVisible);
    }

    [Fact]
    public void DialogMessageShowsTheLatestMessageOnceAndClosesOnOK()
    {
        var stack = Stack();
        var view = stack.FindView("DialogMessage").gameObject;
        var dialog = view.AddComponent<DialogMessage>();
        var root = UI("Root", view.transform);
        // Wires the dialog's private root, text and buttons, as the scene would.
        Set(dialog, "_root", root);
        Set(dialog, "_text", UI("Text", root.transform, typeof(Text)).GetComponent<Text>());
        var ok = UI("OK", root.transform, typeof(Button));
        var no = UI("No", root.transform, typeof(Button));
        Set(dialog, "_ok", ok.GetComponent<Button>());
        Set(dialog, "_no", no.GetComponent<Button>());

        DialogMessage.Show("first", null, true);
        // Of the two messages shown before any frame, only the latest text appears, and the dialog
        // is pushed once over MenuPanel.
        DialogMessage.Show("second", null);
        Assert.Equal("second", view.GetComponentInChildren<Text>().text);
        Assert.False(no.activeSelf);
        Assert.Equal(new[] { "MenuPanel", "DialogMessage" }, Shown(stack));
        Frames(1);
        // OK on a dialog without a callback closes it.
        Click(ok);
        Assert.Equal("MenuPanel", stack.currentView.name);

        int okCount = 0;
        DialogMessage.Show("sure?", () => okCount++, true);
        Frames(1);
        Click(ok);
        // OK on a dialog with a callback runs the callback once and leaves the dialog open.
        Assert.Equal((1, "DialogMessage"), (okCount, stack.currentView.name));
        DialogMessage.Hide();
        // Hiding twice closes the dialog, and the second Hide adds nothing to errors.
        DialogMessage.Hide();
        Assert.Equal(new[] { "MenuPanel" }, Shown(stack));
        Assert.Empty(errors);
    }
}
