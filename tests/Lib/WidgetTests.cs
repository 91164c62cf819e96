/*
 * Tests for UI widgets: a status control with enter and leave events, a tab bar, sprite animations
 * in both Image and SpriteRenderer form, a drop animation, AsyncOP and a quadratic Bezier curve.
 * Time is driven through Frames with a fixed delta, so each animation assert follows a set number
 * of steps. Event listeners write to a log, and the order of the log entries is what most asserts
 * check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : EngineTest
{
    [Fact]
    public void UIStatusControlFiresLeaveThenEnterOnEachChange()
    {
        // The prefab holds two statuses. "closed" has Enter and Leave entries, while "open" has
        // only Enter.
        var prefab = new GameObject("Door").AddComponent<UIStatusControl>();
        var statuses = (List<UIStatusControl.Status>)Get(prefab, "_statusList");
        foreach (var name in new[] { "closed", "open" })
        {
            var s = Set(new UIStatusControl.Status(), "_name", name);
            s.EnsureEntry(UIStatusControl.StatusEventType.Enter);
            if (name == "closed") s.EnsureEntry(UIStatusControl.StatusEventType.Leave);
            statuses.Add(s);
        }
        var door = UnityEngine.Object.Instantiate(prefab);            // loaded: the lists become lookups
        var log = new List<string>();
        foreach (var n in door.GetAllStatusNames())
            foreach (UIStatusControl.StatusEventType t in Enum.GetValues(typeof(UIStatusControl.StatusEventType)))
                if (door.GetStatus(n).Contains(t)) door.GetStatus(n).GetEntry(t).evt.AddListener(() => log.Add(t + " " + n + " @" + door.status));

        door.status = "closed";
        door.status = "open";
        door.status = "open";
        door.status = "closed";
        // Setting "open" while already open fires nothing. "open" has no Leave, so the last change
        // logs only "Enter closed". "@open" on the Leave shows that the new status is already set
        // when the old one leaves.
        Assert.Equal(new[] { "Enter closed @closed", "Leave closed @open", "Enter open @open", "Enter closed @closed" }, log);
        Assert.ThrowsAny<Exception>(() => door.status = "ajar");
        // The unknown status throws and leaves the door closed.
        Assert.Equal("closed", door.status);
        Assert.Equal(2, door.GetStatus("closed").eventCount);
        door.GetStatus("open").EnsureEntry(UIStatusControl.StatusEventType.Leave).evt.AddListener(() => log.Add("left open"));   // added at run time
        door.status = "open";
        door.status = "closed";
        // The run-time Leave fires before closed's Enter, so it is second to last.
        Assert.Equal("left open", log[log.Count - 2]);
    }

    [Fact]
    public void UTabSelectsTheClickedTabAndFollowsItsChildren()
    {
        var bar = UI("Tabs");
        bar.SetActive(false);
        var tabs = bar.AddComponent<UTab>();
        Set(tabs, "_selectedColor", Color.red); Set(tabs, "_normalColor", Color.gray);
        var log = new List<string>();
        GameObject Tab(string name)
        {
            var go = UI(name, bar.transform, typeof(Image), typeof(Button), typeof(UTabItem));
            ((UnityEvent)Get(go.GetComponent<UTabItem>(), "onSelected")).AddListener(() => log.Add("+" + name));
            ((UnityEvent)Get(go.GetComponent<UTabItem>(), "onUnselected")).AddListener(() => log.Add("-" + name));
            return go;
        }
        var t = new[] { Tab("A"), Tab("B"), Tab("C") };
        tabs.onTabSelected.AddListener((b, i) => log.Add(b.name + i));
        bar.SetActive(true);
        Frames(1);
        // After one frame, the first tab is selected: the bar's onTabSelected ("A0") fires before
        // the item's onSelected ("+A").
        Assert.Equal(new[] { "A0", "+A" }, log);
        Click(t[2]);
        Assert.Equal(new[] { "A0", "+A", "-A", "C2", "+C" }, log.ToArray());
        Assert.Equal(Color.gray, t[0].GetComponent<Image>().color);
        Assert.Equal(Color.red, t[2].GetComponent<Image>().color);

        t[0].SetActive(false);                                      // a hidden tab leaves the bar
        var d = Tab("D");
        log.Clear();
        tabs.Select(2);
        // With A hidden, the bar indexes B, C, D as 0, 1, 2, so Select(2) picks the newly added D.
        Assert.Equal(new[] { "-C", "D2", "+D" }, log);
        Assert.Same(d.GetComponent<Button>(), tabs.selectedButton);
        Assert.Empty(errors);
    }

    /// <summary>
    /// Sprites are named after their index, so the frames shown can be concatenated into a string.
    /// </summary>
    static SpriteSequence Sequence(string name, int count)
    {
        var seq = ScriptableObject.CreateInstance<SpriteSequence>();
        seq.name = name;
        seq.AddSprites(Enumerable.Range(0, count).Select(i =>
        {
            var s = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            s.name = i.ToString();
            return s;
        }).ToList());
        return seq;
    }

    // A character as the scene holds it: the animation autoplays its first sequence at 4 frames a second.
    [Theory]
    [InlineData("Loop", "0120120", true, 0)]
    [InlineData("Clamp", "0122222", true, 0)]
    [InlineData("Once", "0122222", false, 1)]
    [InlineData("PingPong", "0121012", true, 0)]
    public void SpriteAnimationsPlayEachMode(string mode, string frames, bool visibleAtEnd, int completed)
    {
        foreach (var onRenderer in new[] { false, true })
        {
            var go = UI("Hero" + onRenderer);
            go.SetActive(false);
            Func<Sprite> shown; Func<bool> visible; UnityEvent onCompleted;
            if (onRenderer)
            {
                var r = go.AddComponent<SpriteRenderer>();
                var anim = go.AddComponent<SpriteRendererAnimation>();
                Set(anim, "_playMode", Enum.Parse(typeof(SpriteRendererAnimation.PlayMode), mode));
                Set(anim, "_frameCountPerSeconds", 4); Set(anim, "_autoPlay", true);
                anim.sequences.Add(Sequence("walk", 3));
                shown = () => r.sprite; visible = () => r.enabled; onCompleted = anim.onCompleted;
            }
            else
            {
                var image = go.AddComponent<Image>();
                var anim = go.AddComponent<SpriteAnimation>();
                Set(anim, "_playMode", Enum.Parse(typeof(SpriteAnimation.PlayMode), mode));
                Set(anim, "_frameCountPerSeconds", 4); Set(anim, "_autoPlay", true);
                ((List<SpriteSequence>)Get(anim, "_sequences")).Add(Sequence("walk", 3));
                shown = () => image.sprite; visible = () => image.enabled; onCompleted = anim.onCompleted;
            }
            int done = 0;
            onCompleted.AddListener(() => done++);
            go.SetActive(true);
            var seen = "";
            // Each sample advances two frames of 0.125 s, which is 0.25 s and exactly one
            // animation frame at 4 per second. Loop wraps 0120120, and PingPong turns at the ends
            // 0121012.
            for (int i = 0; i < frames.Length; i++) { seen += shown().name; Frames(2, 0.125f); }
            Assert.Equal(frames, seen);
            // Clamp holds frame 2 and stays visible. Once also holds frame 2 but hides the graphic
            // and fires onCompleted a single time.
            Assert.Equal(visibleAtEnd, visible());
            Assert.Equal(completed, done);
            go.SetActive(false); go.SetActive(true);                 // shown again: plays from the first frame
            seen = "";
            for (int i = 0; i < 2; i++) { seen += shown().name; Frames(2, 0.125f); }
            Assert.Equal("01", seen);
        }
        Assert.Empty(errors);
    }

    [Fact]
    public void SpriteRendererAnimationPacesWholeSequencesPerSecond()
    {
        var go = new GameObject("Coin");
        var r = go.AddComponent<SpriteRenderer>();
        var anim = go.AddComponent<SpriteRendererAnimation>();
        anim.sequences = new List<SpriteSequence> { Sequence("spin", 4), Sequence("idle", 2) };
        anim.frameRateControlType = SpriteRendererAnimation.FrameRateControlType.SequencePerSeconds;
        Set(anim, "_sequenceCountPerSeconds", 2);                    // the 4 frames twice a second: one frame each 1/8 s
        anim.Play("spin", SpriteRendererAnimation.PlayMode.Loop);
        var seen = "";
        for (int i = 0; i < 5; i++) { seen += r.sprite.name; Frames(1, 0.125f); }
        // At 8 frames per second, each 0.125 s step shows the next of the 4 frames, then wraps to
        // 0.
        Assert.Equal("01230", seen);
        anim.Stop();
        anim.SetSprite("idle", 1);
        Frames(4, 0.125f);
        // After Stop, the sprite set by SetSprite stays in place while time passes.
        Assert.Same(anim.FindSequence("idle")[1], r.sprite);
        anim.Play("run", SpriteRendererAnimation.PlayMode.Once);
        Assert.Contains(errors, e => e.Contains("Can not find sequence by name = run"));
    }

    [Fact]
    public void DropAnimRisesFallsAndStopsAtTheTarget()
    {
        // Seeding Random makes the throw the same on every run.
        UnityEngine.Random.InitState(3);
        var coin = UI("Coin", UI("Board").transform);
        var drop = coin.AddComponent<DropAnim>();
        drop.targetY = -300;
        int arrived = 0;
        drop.onTargetArrived = () => arrived++;
        Frames(1);
        Assert.True(coin.transform.localPosition.y > 0);             // thrown upwards first
        Assert.True(Until(() => arrived == 1, 3));
        var landed = coin.transform.localPosition;
        Assert.Equal(-300, landed.y);
        Frames(5);
        // Once arrived, the coin stays at the target and onTargetArrived does not fire again.
        Assert.Equal(landed, coin.transform.localPosition);
        Assert.Equal(1, arrived);
        coin.SetActive(false);                                        // hidden: the animation is removed
        Frames(1);
        Assert.Null(coin.GetComponent<DropAnim>());
    }

    class Waiter : MonoBehaviour
    {
        /// <summary>
        /// The coroutine yields the AsyncOP itself and reads its result only after resuming.
        /// </summary>
        public IEnumerator Wait(AsyncOP op, List<object> got) { yield return op; got.Add(op.result); }
    }

    [Fact]
    public void AsyncOPHoldsACoroutineUntilCompleted()
    {
        var op = new AsyncOP();
        var got = new List<object>();
        int calls = 0;
        op.AddOnCompleted(() => calls++);
        var waiter = new GameObject("Loader").AddComponent<Waiter>();
        waiter.StartCoroutine(waiter.Wait(op, got));
        Frames(3);
        Assert.Empty(got);
        op.Complete("level 3");
        op.Complete();
        Frames(1);
        // The second Complete neither adds a second resume nor replaces "level 3".
        Assert.Equal(new object[] { "level 3" }, got);
        op.AddOnCompleted(() => calls += 10);                         // late listeners run at once
        // 11 is 1 from the first completion plus 10 from the late listener. The second Complete
        // did not run the first listener again.
        Assert.Equal(11, calls);
        Assert.False(op.keepWaiting);
    }

    [Fact]
    public void Bezier2DRunsFromStartThroughTheControlPullToEnd()
    {
        // Arguments are start, end and control. B(t) = (1-t)²·start + 2t(1-t)·control + t²·end.
        var curve = new Bezier2D(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, 4));
        Assert.Equal(new Vector2(0, 0), curve.Evaluate(0));
        // At t = 0.5: 0.5·(2,4) + 0.25·(4,0) = (2,2).
        Assert.Equal(new Vector2(2, 2), curve.Evaluate(0.5f));
        Assert.Equal(new Vector2(4, 0), curve.Evaluate(1));
        // At t = 0.25: 0.375·(2,4) + 0.0625·(4,0) = (0.75,1.5) + (0.25,0) = (1,1.5).
        Assert.Equal(new Vector2(1, 1.5f), curve.Evaluate(0.25f));
    }
}
