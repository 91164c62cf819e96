/*
 * Tests for the UDesign components. Persistent calls store a target, a method name and typed
 * arguments, and run by reflection. Actor statuses and events, EventFirer, EnumableUnityEvents and
 * Pool are each checked. Call and Group build these calls the way serialized inspector data holds
 * them, and Set returns its object so the builders chain. The tests check which calls run, in what
 * order, and that failures are logged to errors without stopping the calls that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UDesign;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UDesignTests : EngineTest
{
    // A persistent call as the inspector stores it: target, method name, and typed parameters.
    static FunctionPersistent Call(UnityEngine.Object target, string func, params object[] args)
    {
        // Each argument's runtime type is stored with its value, so "shown" becomes a string
        // parameter and false a bool. Property setters are named by their accessor, such as
        // set_text.
        var f = new FunctionPersistent();
        Set(f, "_target", target); Set(f, "_funcName", func);
        return Set(f, "_paramsPersistent", args.Select(a => new FuncParamPersistent { type = a.GetType(), value = a }).ToList());
    }
    static FunctionGroupPersistent Group(params FunctionPersistent[] calls)
    {
        var g = new FunctionGroupPersistent();
        foreach (var c in calls) g.Add(c);
        return g;
    }

    [Fact]
    public void ActorSwitchesStatusesAndFiresItsEvents()
    {
        var panel = new GameObject("Panel");
        var label = UI("Label", null, typeof(Text)).GetComponent<Text>();
        var actor = new GameObject("Box").AddComponent<Actor>();
        Actor.ActionEntry Entry(string id, Actor.ActionType type, FunctionGroupPersistent calls, params Actor.ActionEvent[] events)
        {
            var e = new Actor.ActionEntry();
            Set(e, "_actionID", id); Set(e, "_type", type); Set(e, "_persistentCalls", calls);
            return Set(e, "_events", events.ToList());
        }
        Actor.ActionEvent Evt(Actor.ActionEventType type, FunctionPersistent call) { return Set(new Actor.ActionEvent(type), "_persistentCalls", Group(call)); }
        var actions = (List<Actor.ActionEntry>)Get(actor, "_actions");
        // "hidden" runs no calls of its own; on becoming active, its OnActive event hides the
        // panel.
        actions.Add(Entry("hidden", Actor.ActionType.Status, Group(), Evt(Actor.ActionEventType.OnActive, Call(panel, "SetActive", false))));
        actions.Add(Entry("shown", Actor.ActionType.Status, Group(Call(label, "set_text", "shown")), Evt(Actor.ActionEventType.OnActive, Call(panel, "SetActive", true))));
        // "shake" is an Event, so acting on it runs its calls without replacing the current
        // status.
        actions.Add(Entry("shake", Actor.ActionType.Event, Group(Call(label, "set_text", "shake"))));
        var log = new List<string>();
        // The listener records the panel state at the moment "hidden" is left, which shows whether
        // "shown" has already activated it.
        actor.AddListener("hidden", Actor.ActionEventType.OnDeactive, () => log.Add("leave hidden, panel " + panel.activeSelf));
        actor.AddActionListener("shake", () => log.Add("shake"));

        actor.Act("hidden");
        Assert.False(panel.activeSelf);
        Assert.Equal("hidden", actor.actionID);
        actor.Act("shown");
        Assert.True(panel.activeSelf);
        Assert.Equal("shown", label.text);
        actor.Act("shake");
        Assert.Equal("shown", actor.actionID);              // an event is not a status
        Assert.Equal("shake", label.text);
        // "panel False" proves that hidden's OnDeactive ran before shown's OnActive switched the
        // panel on.
        Assert.Equal(new[] { "leave hidden, panel False", "shake" }, log);   // the old status leaves before the new one is active
        Assert.True(actor.ContainsAction("shake") && !actor.ContainsAction("run"));
        actor.Act("run");
        Assert.Equal("shown", actor.actionID);
        // An unknown id leaves the status as it was and logs "Unknow actionID:run".
        Assert.Contains(errors, e => e.Contains("Unknow actionID:run"));
    }

    [Fact]
    public void EventFirerInAPrefabInvokesPersistentCallsByReflection()
    {
        var prefab = new GameObject("Popup");
        var label = UI("Label", prefab.transform, typeof(Text)).GetComponent<Text>();
        var star = new GameObject("Star");
        star.transform.SetParent(prefab.transform);
        var slot = new GameObject("Slot");
        slot.transform.SetParent(prefab.transform);
        var firer = prefab.AddComponent<EventFirer>();
        // EnsureEntry creates the "win" entry on first use and returns its call group.
        var win = firer.events.EnsureEntry("win").persistentCalls;
        win.Add(Call(label, "set_text", "You win"));                         // string
        win.Add(Call(star.transform, "set_localPosition", new Vector3(1, 2, 3)));   // struct, as json
        win.Add(Call(star.transform, "SetParent", slot.transform));           // object reference
        win.Add(Call(star, "SetActive", false));                              // primitive
        win.Add(Call(label, "Nope", 1));
        win.Add(Call(label, "set_fontSize", 40));
        prefab.SetActive(false);

        // Instantiate remaps references inside the prefab hierarchy, so the copy's calls act on
        // the copy's own Label, Star and Slot.
        var popup = UnityEngine.Object.Instantiate(prefab);
        popup.SetActive(true);
        popup.GetComponent<EventFirer>().Fire("win");
        // "lose" has no calls yet, so firing it changes nothing here.
        popup.GetComponent<EventFirer>().Fire("lose");
        var t = popup.transform;
        Assert.Equal("You win", t.Find("Label").GetComponent<Text>().text);
        Assert.Equal(40, t.Find("Label").GetComponent<Text>().fontSize);     // a failed call does not stop the others
        // Star now sits under Slot in the copy, so the object-reference argument resolved to the
        // copy's Slot.
        var newStar = t.Find("Slot/Star");
        Assert.NotNull(newStar);
        Assert.Equal(new Vector3(1, 2, 3), newStar.localPosition);
        Assert.False(newStar.gameObject.activeSelf);
        Assert.Equal("", label.text);                                         // the prefab itself is untouched
        Assert.Contains(errors, e => e.Contains("Invoke method failed:Nope"));

        int fired = 0;
        // A run-time delegate on the entry runs when the entry fires, alongside its persistent
        // calls.
        popup.GetComponent<EventFirer>().events.EnsureEntry("lose").onCall = () => fired++;
        popup.GetComponent<EventFirer>().Fire("lose");
        Assert.Equal(1, fired);
    }

    [Fact]
    public void EnumableUnityEventsInvokeTheEntryOfEachEnumValue()
    {
        var label = UI("Label", null, typeof(Text)).GetComponent<Text>();
        var events = new EnumableUnityEvents<Actor.ActionEventType>();
        var active = events.EnsureEntry(Actor.ActionEventType.OnActive);
        // EnsureEntry returns the existing entry for a key instead of adding a second one.
        Assert.Same(active, events.EnsureEntry(Actor.ActionEventType.OnActive));
        Set(active, "_evt", Group(Call(label, "set_text", "on")));
        int n = 0;
        UnityEngine.Events.UnityAction count = () => n++;
        active.AddListener(count);

        events.InvokeEvent(Actor.ActionEventType.OnActive);
        events.InvokeEvent(Actor.ActionEventType.OnDeactive);               // no entry: a warning only
        Assert.Equal("on", label.text);
        Assert.Equal(1, n);
        Assert.True(events.Contains(Actor.ActionEventType.OnActive) && !events.Contains(Actor.ActionEventType.OnDeactive));
        // eventCount counts entries, and only OnActive has one.
        Assert.Equal(1, events.eventCount);
        active.RemoveListener(count);
        events.InvokeEvent(Actor.ActionEventType.OnActive);
        // With the listener removed, the persistent call still runs but n stays at 1.
        Assert.Equal(1, n);
        Assert.Empty(errors);
    }

    [Fact]
    public void PoolReusesRecycledObjectsAndRefusesForeignOnes()
    {
        var template = new GameObject("Item");
        var pool = new Pool<GameObject>
        {
            onRequestNewElement = () => UnityEngine.Object.Instantiate(template),
            onElementRecycled = g => g.SetActive(false),
            onElementAllocate = g => g.SetActive(true),
        };
        // With nothing recycled yet, each allocate asks onRequestNewElement for a new instance.
        var a = pool.allocate();
        var b = pool.allocate();
        Assert.NotSame(a, b);
        pool.Recycle(a);
        Assert.False(a.activeSelf);
        // A recycled object is handed back before any new one is made, and onElementAllocate
        // reactivates it.
        Assert.Same(a, pool.allocate());
        Assert.True(a.activeSelf);
        // The template never came from the pool, so recycling it throws.
        Assert.Throws<Exception>(() => pool.Recycle(template));
        pool.RecycleAll();
        Assert.False(a.activeSelf || b.activeSelf);
        // After RecycleAll, a is already recycled, so recycling it a second time throws.
        Assert.Throws<Exception>(() => pool.Recycle(a));
    }
}
