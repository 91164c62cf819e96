/*
 * Tests for the UAnimation tweens: players built from serialized actions, events and inherited
 * data, single tween components, animation bunches, ease selectors and the action selector. Each
 * test sets up objects, some private fields by reflection, then advances simulated seconds or
 * frames. It checks transforms, colors, alphas and callbacks, with positions and scales compared
 * to within 0.01 by Near.
 */
using System.Collections.Generic;
using UAnimation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class TweenComponentTests : EngineTest
{
    /// <summary>
    /// Passes when actual lies within 0.01 either side of expected.
    /// </summary>
    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }

    /// <summary>An action as the inspector stores it: its type and the calls with their serialized arguments.</summary>
    static TweenPlayer.TweenActionSerialized Action<T>(params (string method, object arg)[] calls)
    {
        // For each (method, arg) pair, the method of T is looked up by name and its first
        // parameter is given arg.
        var action = new TweenPlayer.TweenActionSerialized { type = typeof(T) };
        foreach (var call in calls)
        {
            var func = new TweenPlayer.TweenFunc();
            func.Set(typeof(T).GetMethod(call.method));
            func.GetParam(0).value = call.arg;
            action.AddFunc(func);
        }
        return action;
    }

    [Fact]
    public void TweenPlayerPlaysItsSerializedActionsAndEvents()
    {
        // The player, its MoveTo action and its 0.5 s event are set up on an inactive prefab; only
        // an instantiated copy plays.
        var prefab = new GameObject("prefab");
        var player = prefab.AddComponent<TweenPlayer>();
        player.AddAction(Action<MoveTo>(("From", Vector3.zero), ("To", new Vector3(4, 0, 0))));
        var evt = Set(new TweenPlayer.TweenEventSerialized { time = 0.5f }, "_event", new UnityEvent());
        int fired = 0;
        ((UnityEvent)Get(evt, "_event")).AddListener(() => fired++);
        player.AddEvent(evt);
        prefab.SetActive(false);

        var go = Object.Instantiate(prefab);
        go.SetActive(true);
        ((UnityEvent)Get(go.GetComponent<TweenPlayer>().GetEvent(0), "_event")).AddListener(() => fired++);
        // Listeners were added on both the prefab's event and the copy's. fired ending at 1 shows
        // the copy does not carry the prefab's listener.
        go.GetComponent<TweenPlayer>().Play();
        // Moving 0 to 4 over one second gives x = 0.6 × 4 = 2.4 at 0.6 s, with the event fired
        // once. By 1.1 s x holds at 4.
        Seconds(0.6f);
        Near(2.4f, go.transform.localPosition.x);
        Assert.Equal(1, fired);
        Seconds(0.5f);
        Near(4, go.transform.localPosition.x);

        // Inverse play starts back from 4, so after 0.3 s x is 4 − 0.3 × 4 = 2.8.
        go.GetComponent<TweenPlayer>().PlayInverse();
        Seconds(0.3f);
        Near(2.8f, go.transform.localPosition.x);
    }

    [Fact]
    public void TweenPlayerInheritsTweenData()
    {
        // The data carries a 2 s duration, clamp mode, a scale from 1 to 3 and a "hit" event at 1
        // s. The player's own duration is 0, and the timings below follow the inherited two
        // seconds.
        var data = ScriptableObject.CreateInstance<TweenDataObject>();
        Set(data.tweenData, "_duration", 2f);
        Set(data.tweenData, "_mode", TweenMode.Clamp);
        data.tweenData.AddAction(Action<ScaleTo>(("From", Vector3.one), ("To", new Vector3(3, 3, 3))));
        var sender = new TweenEventSender { time = 1 };
        Set(sender, "_eventName", "hit");
        data.tweenData.AddEventSender(sender);

        var go = new GameObject("go");
        var player = go.AddComponent<TweenPlayer>();
        Set(player, "_tweenInheritedData", data);
        Set(player, "_duration", 0f);
        Set(player, "_autoPlay", true);
        var heard = new List<string>();
        player.AddEventListener("hit", s => heard.Add(s.eventName));
        Seconds(1);
        // At 1 s the scale is 1 + 2 × 1/2 = 2 and "hit" has been heard. By 2.5 s it clamps at 3,
        // and inverse play for 0.5 s gives 3 − 2 × 0.25 = 2.5.
        Near(2, go.transform.localScale.x);
        Assert.Equal(new[] { "hit" }, heard);
        Seconds(1.5f);
        Near(3, go.transform.localScale.x);
        Assert.Equal(TweenMode.Clamp, player.preferTweenMode);
        player.PlayInverse();
        Seconds(0.5f);
        Near(2.5f, go.transform.localScale.x);
    }

    [Fact]
    public void TweenComponentsPlayOnTheirTargetAndClearTweensStopsThem()
    {
        // TweenMove shifts go by its delta, TweenMoveTo moves the separate target, and
        // TweenImageColorTo recolors the Image and then calls onComplete, each over 1 s.
        var go = UI("go", null, typeof(Image));
        var target = new GameObject("target");
        var move = go.AddComponent<TweenMove>();
        move.delta = new Vector3(2, 0, 0);
        move.time = 1;
        var moveTo = go.AddComponent<TweenMoveTo>();
        moveTo.target = target;
        moveTo.position = new Vector3(0, 5, 0);
        moveTo.time = 1;
        var color = go.AddComponent<TweenImageColorTo>();
        color.targetColor = Color.black;
        color.time = 1;
        bool done = false;
        color.onComplete = () => done = true;
        move.Play(); moveTo.Play(); color.Play();
        Seconds(1.1f);
        Near(2, go.transform.localPosition.x);
        Near(5, target.transform.localPosition.y);
        Assert.Equal(Color.black, go.GetComponent<Image>().color);
        Assert.True(done);

        // A new move is cleared straight away with ClearTweens, so x stays at 2 instead of heading
        // for 4.
        move.Play();
        go.AddComponent<TweenStaticFunctions>().ClearTweens(null);
        Seconds(0.5f);
        Near(2, go.transform.localPosition.x);
    }

    [Fact]
    public void AnimationBunchesCompleteWhenTheLastAnimationEnds()
    {
        var go = UI("go", null, typeof(Image));
        go.transform.localPosition = new Vector3(1, 0, 0);
        // Seven animations share one bunch. moveBy waits 1 s and then runs 0.5 s; fade waits 0.5 s
        // and runs 1.5 s, ending at 2 s.
        var move = ScriptableObject.CreateInstance<TweenMoveAnimation>();
        move.fromMode = RelativeMode.Relatived; move.from = new Vector3(0, 2, 0); move.to = new Vector3(9, 9, 0);
        var moveBy = ScriptableObject.CreateInstance<TweenMoveByAnimation>();
        moveBy.delta = new Vector3(0, 0, 1); moveBy.delay = 1; moveBy.duration = 0.5f;
        var scale = ScriptableObject.CreateInstance<TweenScaleAnimation>();
        scale.from = Vector3.zero; scale.to = new Vector3(2, 2, 2);
        var rotate = ScriptableObject.CreateInstance<TweenRotateAnimation>();
        rotate.to = new Vector3(0, 0, 45);
        var fade = ScriptableObject.CreateInstance<TweenFadeAnimation>();
        fade.fromAlpha = 1; fade.toAlpha = 0.5f; fade.delay = 0.5f; fade.duration = 1.5f;
        var fadeInOut = ScriptableObject.CreateInstance<TweenFadeInOutAnimation>();
        fadeInOut.fromAlpha = 0; fadeInOut.toAlpha = 1;
        var group = ScriptableObject.CreateInstance<TweenGroupFadeAnimation>();
        group.fromAlpha = 0; group.toAlpha = 1;

        var bunch = new TweenAnimationBunch { onComplete = new UnityEvent() };
        Set(bunch, "_animations", new List<TweenAnimationBase> { move, moveBy, scale, rotate, fadeInOut, fade, group });
        var player = go.AddComponent<TweenAnimationPlayer>();
        Set(player, "_keys", new List<string> { "show" });
        Set(player, "_bunches", new List<TweenAnimationBunch> { bunch });
        Set(player, "_defaultAnimation", "show");
        Set(player, "_autoPlay", true);
        // OnAfterDeserialize is called by hand so the keys and bunches set by reflection are taken
        // up; "show" then plays on its own through _autoPlay.
        player.OnAfterDeserialize();
        int completed = 0;
        player.AddOnCompleteEvent("show", () => completed++);

        // At 1.2 s moveBy is 0.2 s into its 0.5 s, so z = 0.2/0.5 = 0.4. The bunch is not complete
        // because fade runs until 2 s. By 2.2 s the completion callback has fired once and the
        // image alpha rests at 0.5.
        Seconds(1.2f);
        Assert.Empty(errors);
        Assert.Equal(0, completed);
        Near(9, go.transform.localPosition.x);
        Near(0.4f, go.transform.localPosition.z);
        Near(2, go.transform.localScale.x);
        Near(45, go.transform.localEulerAngles.z);
        Near(1, go.GetComponent<CanvasGroup>().alpha);
        Seconds(1);
        Assert.Equal(1, completed);
        Near(0.5f, go.GetComponent<Image>().color.a);

        // Playing an unknown key logs an error naming it.
        player.AddPlay("missing");
        Assert.Contains(errors, e => e.Contains("No animation existed : missing"));
    }

    [Fact]
    public void EaseSelectorsResolveMethodsCurvesAndLinear()
    {
        // The long name joins assembly, type and method. EaseOutQuad gives 1 − (1 − 0.5)² = 0.75.
        // An unknown method, an empty selector and an unknown custom ease name each return t
        // unchanged.
        var byName = new EaseFuncSelector { codeImplements = true, funcLongName = "Assembly-CSharp/UAnimation.Tween+EaseFunc/EaseOutQuad" };
        Assert.Equal(0.75f, byName.func(0.5f));
        Assert.True(byName.hasFunc);
        var missing = new EaseFuncSelector { codeImplements = true, funcLongName = "Assembly-CSharp/UAnimation.Tween+EaseFunc/Nope" };
        Assert.Equal(0.3f, missing.func(0.3f));
        var curve = ScriptableObject.CreateInstance<EaseCurve>();
        curve.curve = AnimationCurve.Linear(0, 0, 1, 2);
        // A linear curve from (0, 0) to (1, 2) gives 1 at 0.5.
        Assert.Equal(1f, new EaseFuncSelector { curve = curve }.func(0.5f), 3);
        Assert.False(new EaseFuncSelector().hasFunc);
        Assert.Equal(0.4f, new EaseFuncSelector().func(0.4f));

        // scaleback starts at 0, overshoots past 1.05 at 0.7 and settles at 1.
        var scaleback = CustomEase.GetEaseFunc("scaleback");
        Assert.Equal(0, scaleback(0), 3);
        Assert.True(scaleback(0.7f) > 1.05f);
        Assert.Equal(1, scaleback(1), 3);
        Assert.Equal(0.3f, CustomEase.GetEaseFunc("nope")(0.3f));
    }

    /// <summary>
    /// Records the target of each Play call.
    /// </summary>
    class Counting : BaseAction
    {
        public readonly List<GameObject> played = new List<GameObject>();
        public override void Play(GameObject target) { played.Add(target); }
    }

    [Fact]
    public void ActionSelectorPlaysTheSelectedWayOnceItsOpCompletes()
    {
        var go = new GameObject("selector");
        var selector = go.AddComponent<ActionSelector>();
        var a = ScriptableObject.CreateInstance<Counting>();
        var b = ScriptableObject.CreateInstance<Counting>();
        var ways = new List<ActionWay> { new ActionWay { name = "a", action = a }, new ActionWay { name = "b", action = b, onStartPlay = new UnityEvent() } };
        Set(selector.wayList, "_actionWays", ways);
        int started = 0;
        ways[1].onStartPlay.AddListener(() => started++);

        ActionSelectOp pending = null;
        // onStartSelect picks "b" and holds the op, so nothing plays for three frames. Completing
        // it plays b on the selector's own object a frame later and fires b's onStartPlay once. A
        // cancelled op plays nothing.
        selector.onStartSelect = op => { op.selectName = "b"; pending = op; };
        selector.SelectDefault();
        Frames(3);
        Assert.Empty(b.played);
        pending.Complete();
        Frames(1);
        Assert.Equal(new[] { go }, b.played);
        Assert.Equal(1, started);
        Assert.Empty(a.played);

        selector.onStartSelect = op => op.Cancel();
        selector.Select(0);
        Frames(2);
        Assert.Empty(a.played);
    }
}
