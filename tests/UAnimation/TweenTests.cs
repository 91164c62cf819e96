/*
 * Checks the Tween builder on live engine objects. Each test chains actions and settings onto
 * Tween.Make, starts the tween with Go or GoInverse, and lets time pass with Seconds. It then
 * reads back transforms, colours, callback logs and whether a Tween component is still attached.
 * Together the tests cover transform and graphic actions, delay and event order, the Loop,
 * PingPong and Clamp modes, time scales, matrix spaces, reverse play, removal, and ease end
 * points.
 */
using System.Collections.Generic;
using UAnimation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenTests : EngineTest
{
    /// <summary>
    /// Scalar check that passes when actual lies within 0.01 of expected on either side, bounds
    /// included.
    /// </summary>
    static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.01f, expected + 0.01f); }
    /// <summary>
    /// Vector check on the distance between the two vectors; the failure message prints both so a
    /// miss shows which axis drifted.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

    [Fact]
    public void TransformActionsReachTheirTargets()
    {
        var parent = UI("parent");
        var go = UI("go", parent.transform);
        // A start at x = 2 makes MoveTo's midpoint differ from half the target: at half time x is
        // (2 + 5) / 2 = 3.5 and y is (0 + 5) / 2 = 2.5, as the first check expects.
        go.transform.localPosition = new Vector3(2, 0, 0);
        var other = UI("other", parent.transform);
        var anchored = UI("anchored", parent.transform);
        // A plain GameObject rather than a UI one; the curve t → (t, t², 0) gives (1, 1, 0) at t =
        // 1.
        var path = new GameObject("path");

        Tween.Make(go).MoveTo(new Vector3(5, 5, 0)).ScaleTo(new Vector3(2, 2, 2)).RotateTo(new Vector3(0, 0, 90)).Duration(1).Go();
        // Move takes an offset, and the expected end of (1, 1, 0) is that offset itself.
        Tween.Make(other).Move(new Vector3(1, 1, 0)).Duration(1).Go();
        // AnchorTo is checked through RectTransform.anchoredPosition3D rather than localPosition.
        Tween.Make(anchored).AnchorTo(new Vector3(10, 20, 0)).Duration(1).Go();
        Tween.Make(path).PathTo(t => new Vector3(t, t * t, 0)).Duration(1).Go();
        Seconds(0.5f);
        Near(new Vector3(3.5f, 2.5f, 0), go.transform.localPosition);
        // Together with the earlier 0.5 s this makes 1.1 s, past every one-second duration, so
        // each value should sit on its target.
        Seconds(0.6f);
        Near(new Vector3(5, 5, 0), go.transform.localPosition);
        Near(new Vector3(2, 2, 2), go.transform.localScale);
        // Unity reports localEulerAngles in the range 0 to 360, so a 90° turn reads back as 90.
        Near(90, go.transform.localEulerAngles.z);
        Near(new Vector3(1, 1, 0), other.transform.localPosition);
        Near(new Vector3(10, 20, 0), ((RectTransform)anchored.transform).anchoredPosition3D);
        Near(new Vector3(1, 1, 0), path.transform.localPosition);
        // A tween in the default mode removes its own component once it finishes, unlike the Clamp
        // and Loop tweens in ModesLoopPingPongAndClamp.
        Assert.Null(go.GetComponent<Tween>());
    }

    [Fact]
    public void GraphicActionsFadeAndTint()
    {
        var image = UI("img", null, typeof(Image)).GetComponent<Image>();
        var tinted = UI("tint", null, typeof(Image)).GetComponent<Image>();
        var group = UI("group");
        var alphaGroup = UI("alphaGroup");
        // AlphaTo with an explicit start applies alpha 1 as soon as Go runs, before any time
        // passes, as the next check shows.
        Tween.Make(image.gameObject).AlphaTo(1, 0).Duration(1).Go();
        Near(1, image.color.a);
        // An Image starts white, so tinting to red drops green from 1 to 0; halfway through, green
        // is 0.5.
        Tween.Make(tinted.gameObject).GraphicColorTo(Color.red).Duration(1).Go();
        // The object gets no CanvasGroup here, yet one is read after the tween, so the test
        // expects GroupFadeTo to provide it.
        Tween.Make(group).GroupFadeTo(1, 0.5f).Duration(1).Go();
        // Even with a one-second delay, the start alpha of 0 is applied at Go, before the delay
        // ends.
        Tween.Make(alphaGroup).GroupAlphaTo(0, 1).Delay(1).Duration(1).Go();
        Near(0, alphaGroup.GetComponent<CanvasGroup>().alpha);
        Seconds(0.5f);
        Near(0.5f, image.color.a);
        Near(0.5f, tinted.color.g);
        // The total reaches 2.1 s, past the plain tweens ending at 1 s and the delayed one ending
        // at 2 s.
        Seconds(1.6f);
        Near(0, image.color.a);
        Assert.Equal(Color.red, tinted.color);
        Near(0.5f, group.GetComponent<CanvasGroup>().alpha);
        Near(1, alphaGroup.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void DelayStartsTheTweenAndItsEventsInOrder()
    {
        var go = new GameObject("go");
        var log = new List<string>();
        // -1 lies outside the 10 to 20 range, so an untouched callback is easy to spot.
        float lastValue = -1;
        Tween.Make(go).ValueTo(10, 20, v => lastValue = v).Delay(1).Duration(1)
            .OnStart(() => log.Add("start@" + Mathf.Round(Time.time * 10) / 10))
            .AddEvent(0.5f, () => log.Add("half"))
            .OnUpdate(t => { if (t >= 1) log.Add("end"); })
            .Go(() => log.Add("complete"));
        // 0.9 s is still inside the delay, so no callback has run and the value is untouched.
        Seconds(0.9f);
        Assert.Empty(log);
        Assert.Equal(-1, lastValue);
        // At 1.6 s the tween is 0.6 s in, so the value is 10 + 0.6 × 10 = 16. The start time
        // rounds to 1, and the event at 0.5 has already fired.
        Seconds(0.7f);
        Assert.Equal(new[] { "start@1", "half" }, log);
        Near(16, lastValue);
        // At 2.1 s the tween is done; "end" coming before "complete" shows the last update runs
        // before the completion callback.
        Seconds(0.5f);
        Assert.Equal(new[] { "start@1", "half", "end", "complete" }, log);
        Assert.Equal(20, lastValue);
    }

    [Fact]
    public void ModesLoopPingPongAndClamp()
    {
        var loop = new GameObject("loop");
        var ping = new GameObject("ping");
        var clamp = new GameObject("clamp");
        int loopEvents = 0, clampDone = 0;
        Tween.Make(loop).MoveTo(Vector3.zero, new Vector3(1, 0, 0)).Duration(1).Mode(TweenMode.Loop).AddEvent(0.5f, () => loopEvents++).Go();
        Tween.Make(ping).MoveTo(Vector3.zero, new Vector3(1, 0, 0)).Duration(1).Mode(TweenMode.PingPong).Go();
        Tween.Make(clamp).MoveTo(Vector3.zero, new Vector3(1, 0, 0)).Duration(1).Mode(TweenMode.Clamp).Go(() => clampDone++);
        // At 1.5 s Loop has wrapped around to x = 0.5, and PingPong is 0.5 s into its way back
        // from 1, also at 0.5.
        Seconds(1.5f);
        Near(0.5f, loop.transform.localPosition.x);
        Near(0.5f, ping.transform.localPosition.x);
        // At 1.8 s Loop is at 0.8 and PingPong at 1 − 0.8 = 0.2. The loop's event at 0.5 has fired
        // in both the first and the second pass, hence 2.
        Seconds(0.3f);
        Near(0.8f, loop.transform.localPosition.x);
        Near(0.2f, ping.transform.localPosition.x);
        Assert.Equal(2, loopEvents);
        Near(1, clamp.transform.localPosition.x);
        // At 2.8 s Clamp has fired its completion callback once and holds at its end, and it keeps
        // its component, as Loop does.
        Seconds(1);
        Assert.Equal(1, clampDone);
        Assert.NotNull(clamp.GetComponent<Tween>());
        Assert.NotNull(loop.GetComponent<Tween>());
    }

    [Fact]
    public void TimeScaleAndIgnoringTheSystemTimeScale()
    {
        var scaled = new GameObject("scaled");
        var ignoring = new GameObject("ignoring");
        // The engine runs at half speed. The scaled tween sees 0.5 × 0.5 × 2 = 0.5 s after 0.5 s,
        // and the ignoring one sees the full 0.5 s, so both are halfway.
        Time.timeScale = 0.5f;
        Tween.Make(scaled).MoveTo(Vector3.zero, Vector3.one).Duration(1).TimeScale(2).Go();
        Tween.Make(ignoring).MoveTo(Vector3.zero, Vector3.one).Duration(1).IgnoreSystemTimeScale(true).Go();
        Seconds(0.5f);
        Near(0.5f, scaled.transform.localPosition.x);
        Near(0.5f, ignoring.transform.localPosition.x);
    }

    [Fact]
    public void MatrixSpacesMapTheTargets()
    {
        var parent = new GameObject("parent");
        // Offsetting the parent makes local and world coordinates differ, so each matrix space
        // lands somewhere else.
        parent.transform.position = new Vector3(100, 0, 0);
        var go = new GameObject("go");
        go.transform.SetParent(parent.transform, false);
        var space = new GameObject("space");
        space.transform.position = new Vector3(10, 0, 0);
        var world = new GameObject("world");
        world.transform.SetParent(parent.transform, false);
        var scaled = new GameObject("scaled");
        scaled.transform.SetParent(parent.transform, false);

        // The target is read in space's coordinates: (1, 0, 0) relative to space at x = 10 ends at
        // world x = 11 even though go's parent is at x = 100.
        Tween.Make(go).SetMatrixSpace(space.transform).MoveTo(new Vector3(1, 0, 0)).Duration(0.1f).Go();
        // With the world matrix the target is a world position, so the object ends at world (1, 0,
        // 0) despite its parent's offset.
        Tween.Make(world).SetMatrixWorld().MoveTo(new Vector3(1, 0, 0)).Duration(0.1f).Go();
        // Scale runs from 1 to 3 over 0.4 s, so after 0.2 s it reads 2.
        Tween.Make(scaled).SetMatrixWorld().ScaleTo(Vector3.one, new Vector3(3, 3, 3)).Duration(0.4f).Go();
        Seconds(0.2f);
        Near(2, scaled.transform.localScale.x);
        Near(new Vector3(11, 0, 0), go.transform.position);
        Near(new Vector3(1, 0, 0), world.transform.position);
    }

    [Fact]
    public void GoInverseRunsFromCurrentTimeBackToTheStart()
    {
        var go = new GameObject("go");
        var tween = Tween.Make(go).MoveTo(Vector3.zero, new Vector3(4, 0, 0)).Duration(2);
        // Setting currentTime to the full duration before GoInverse makes playback start at the
        // end, x = 4.
        tween.currentTime = 2;
        tween.GoInverse();
        Near(4, go.transform.localPosition.x);
        // Half a second back through a two-second run from 4 to 0 gives 4 − 4 × 0.25 = 3.
        Seconds(0.5f);
        Near(3, go.transform.localPosition.x);
        // After 2.1 s in total the reverse run has reached the start, and the component is removed
        // as in a forward run.
        Seconds(1.6f);
        Near(0, go.transform.localPosition.x);
        Assert.Null(go.GetComponent<Tween>());
    }

    [Fact]
    public void RemovingAnimationsStopsThem()
    {
        var go = new GameObject("go");
        Tween.Make(go).Move(new Vector3(10, 0, 0)).Duration(1).Go();
        Tween.Make(go).ScaleTo(Vector3.zero).Duration(1).Go();
        Seconds(0.5f);
        // The true argument stops the two running tweens where they are after 0.5 s. Move holds at
        // half of 10, which is 5, and the scale from 1 to 0 holds at 0.5.
        Tween.Make(go, true).RotateTo(new Vector3(0, 0, 10)).Duration(1).Go();
        Seconds(1);
        Near(5, go.transform.localPosition.x);
        Near(0.5f, go.transform.localScale.x);
        // A fresh tween is removed before any time passes, so x stays at 5 and no Tween component
        // is left. The rotation tween finished during the one-second wait.
        Tween.Make(go).Move(Vector3.one).Duration(1).Go();
        Tween.RemoveAllAnimations(go);
        Seconds(0.5f);
        Assert.Empty(go.GetComponents<Tween>());
        Near(5, go.transform.localPosition.x);
    }

    [Fact]
    public void EasesKeepTheirEndPoints()
    {
        foreach (var type in new[] { EaseType.EaseOutQuad, EaseType.EaseOutCubic, EaseType.EaseOutElastic })
        {
            var go = new GameObject(type.ToString());
            var values = new List<float>();
            // OnUpdate with no action records the eased progress at each update.
            Tween.Make(go).OnUpdate(values.Add).Ease(type).Duration(1).Go();
            Seconds(1.1f);
            // Each ease must start at exactly 0 and end at exactly 1.
            Assert.Equal(0, values[0]);
            Assert.Equal(1, values[values.Count - 1]);
            // An ease-out gets past 0.5 early, so the sixteenth sample is expected above it.
            Assert.True(values[15] > 0.5f, type + " eases out");
        }
        // EaseShake starts at exactly 0 and returns to within 0.01 of 0 at the end.
        Assert.Equal(0, Tween.EaseFunc.EaseShake(0));
        Near(0, Tween.EaseFunc.EaseShake(1));
    }
}
