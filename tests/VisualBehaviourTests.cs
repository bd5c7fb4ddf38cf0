/*
 * Each test builds one fade, variation or mover, either through CreateAwake or through Create
 * followed by Wake, starts it through its public calls, runs frames with Run and checks values,
 * events and transforms against worked numbers. Record collects MoveTo's start and stop events in
 * order, and Bobber activates a vertical variation without running a frame, so its starting
 * position can be checked. Where Run takes a predicate, frames stop as soon as it turns true, so
 * the checks that follow hold at that frame.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Move;
using Priravia.Behaviours.Variation;
using Priravia.Engine.Tools;
using UnityEngine;
using Xunit;

/// <summary>Fades, variations, MoveTo and RotateTo on objects built as a scene holds them, run by
/// the engine's frames after a boot.</summary>
public class VisualBehaviourTests : SceneTest
{
    [Fact]
    public void FadeReachesItsTargetInItsTime()
    {
        Boot();
        SpriteOpacityFade fade = CreateAwake<SpriteOpacityFade>("Fade");
        int completed = 0;
        fade.FadeComplete += () => completed++;
        // The fade starts from its minimum, 0.
        fade.SetCurrentValueToMin();

        fade.FadeIn(1f);
        Run(0.5f);
        // Linear by default: halfway through the one-second fade the value is about 0.5.
        Assert.InRange(fade.CurrentValue, 0.45f, 0.55f);
        // 1.06 s in all passes the fade's end; the value is exactly 1 and the completion event has
        // fired once.
        Run(0.56f);
        Assert.Equal(1f, fade.CurrentValue);
        Assert.False(fade.IsFading());
        Assert.Equal(1, completed);
    }

    [Fact]
    public void MoveToArrivesAndRaisesItsEvents()
    {
        Boot();
        MoveTo move = CreateAwake<MoveTo>("Mover");
        List<string> events = Record(move);

        // The start event is raised at the call itself, before any frame runs.
        move.MoveToward(3f, 4f);
        Assert.Equal(new[] { "start" }, events);
        Run(3f, () => !move.IsMoving());
        // The mover lands exactly on (3, 4, 0), raises stop once and is no longer Active.
        Assert.Equal(new Vector3(3f, 4f, 0f), move.transform.position);
        Assert.Equal(new[] { "start", "stop" }, events);
        Assert.False(move.Active);
    }

    [Fact]
    public void BlinkChainsItsPhasesAndRaisesEachEventOnce()
    {
        Boot();
        SpriteOpacityFade fade = CreateAwake<SpriteOpacityFade>("Blink");
        List<string> events = new List<string>();
        fade.FadeInStart += () => events.Add("inStart");
        fade.FadeInComplete += () => events.Add("in");
        fade.WaitComplete += () => events.Add("wait");
        fade.FadeOutStart += () => events.Add("outStart");
        fade.FadeOutComplete += () => events.Add("out");
        fade.FadeComplete += () => events.Add("done");
        fade.SetCurrentValueToMin();

        // Fade in over 0.2 s, hold for 0.3 s, fade out over 0.2 s.
        fade.BlinkIn(0.2f, 0.3f, 0.2f);
        Run(0.36f);
        Assert.Equal(1f, fade.CurrentValue);
        // At 0.36 s the fade-in is over and the blink is in its wait.
        Assert.Equal(FadeState.Wait_FadeOut, fade.State);
        Run(1f, () => !fade.IsFading());
        Assert.Equal(0f, fade.CurrentValue);
        // FadeOutStart comes before WaitComplete in the expected order, and each event fires once.
        Assert.Equal(new[] { "inStart", "in", "outStart", "wait", "out", "done" }, events);
    }

    [Fact]
    public void FadeStartsFromWhereItIsAndPlaysItsCurveBackwardsOnTheWayOut()
    {
        Boot();
        SpriteOpacityFade fade = CreateAwake<SpriteOpacityFade>("Curve");
        fade.UseCustomCurve = true;
        // The tangents of 0 and 2 give a curve close to t squared, so halfway it is about 0.25.
        fade.CustomCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 2f)); // t squared
        fade.SetCurrentValueToMin();

        fade.FadeIn(1f);
        Run(0.5f);
        Assert.InRange(fade.CurrentValue, 0.23f, 0.27f);
        // Reversing direction keeps the current value instead of jumping to an end.
        fade.FadeOut(1f);
        Assert.InRange(fade.CurrentValue, 0.23f, 0.27f);
        Run(0.5f);
        // From 0.25 toward 0 by 1 - f(1 - 0.5): 0.25 * 0.25.
        Assert.InRange(fade.CurrentValue, 0.055f, 0.07f);
    }

    [Fact]
    public void CanvasGroupFadeScalesItsMinimumAndHidesTheGroupOnlyAtZero()
    {
        Boot();
        GameObject group = Create("Group", null, null, typeof(CanvasGroupFade));
        // The group's opacity is 0.8 before Wake.
        group.GetComponent<CanvasGroup>().alpha = 0.8f;
        CanvasGroupFade fade = group.GetComponent<CanvasGroupFade>();
        Set(fade, "minOpacity", 0.5f);
        // MultiplyInitValue makes the minimum 0.5 times the starting 0.8, that is 0.4.
        Set(fade, "minValueType", FadeValueType.MultiplyInitValue);
        Wake(group);
        Assert.Equal(0.4f, fade.MinValue, 4);

        fade.FadeOut(0.1f);
        Run(0.2f);
        Assert.Equal(0.4f, fade.CurrentValue, 4);
        // Fading to a minimum of 0.4 leaves the group active.
        Assert.True(group.activeInHierarchy);
        fade.MinValue = 0f;
        fade.FadeOut(0.1f);
        Run(0.2f);
        // Only a fade that ends at 0 deactivates the group.
        Assert.False(group.activeInHierarchy);
        fade.FadeIn(0.1f);
        // FadeIn reactivates the group at the call, before any frame runs.
        Assert.True(group.activeInHierarchy);
        Run(0.2f);
        Assert.Equal(1f, fade.CurrentValue);
    }

    [Fact]
    public void ColourFadeIgnoringAlphaKeepsTheAlphaToItsEnd()
    {
        Boot();
        GameObject sprite = Create("Colour", null, null, typeof(SpriteColorFade));
        // The sprite starts white at half opacity.
        sprite.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
        Set(sprite.GetComponent<SpriteColorFade>(), "ignoreAlphaValue", true);
        Wake(sprite);

        sprite.GetComponent<SpriteColorFade>().FadeIn(0.1f);
        Run(0.2f);
        // With alpha ignored, the fade ends on black RGB while alpha stays at 0.5.
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), sprite.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void VariationStartsAtItsOffsetEitherMovingOrKeepingTheValue()
    {
        Boot();
        GameObject moved = Bobber("Moved", 0.25f, false), kept = Bobber("Kept", 0.25f, true);
        // At an offset of 0.25, the moved bobber starts at the crest, 5 + 2 = 7, while the kept
        // one stays at 5.
        Assert.Equal(7f, moved.transform.position.y, 3);
        Assert.Equal(5f, kept.transform.position.y, 3);
        Run(0.5f);
        // Half a second later both are at the trough: the moved one at 5 - 2 = 3, and the kept one
        // at 1, because its wave is shifted so that it starts at 5.
        Assert.Equal(3f, moved.transform.position.y, 1);
        Assert.Equal(1f, kept.transform.position.y, 1);
    }

    [Fact]
    public void VariationKeepsItsPhaseWhenStoppedOrRetimed()
    {
        Boot();
        GameObject obj = Bobber("Var", 0f, false);
        VerticalVariation variation = obj.GetComponent<VerticalVariation>();
        Run(0.26f);
        // The cycle runs from its offset down: 0.74 here, the wave's trough.
        Assert.Equal(3f, obj.transform.position.y, 1);

        // Stopping freezes the object where it is, at the trough.
        variation.StopVariation();
        Run(0.5f);
        Assert.Equal(3f, obj.transform.position.y, 1);
        variation.Active = true;
        // With the phase kept at the trough, 0.04 s of a 4 s period barely moves it; a further
        // second, a quarter of the period, brings it back near its centre of 5.
        variation.Period = 4f;
        Run(0.04f);
        Assert.Equal(3f, obj.transform.position.y, 1);
        Run(1f);
        Assert.InRange(obj.transform.position.y, 4.6f, 5.4f);
    }

    [Fact]
    public void MoveToFollowsOutsideItsDeadBandAndStopsShortByItsStopDistance()
    {
        Boot();
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(1f, 0f, 0f);
        MoveTo move = CreateAwake<MoveTo>("Follower");
        // The mover stops 2 units short of the target and only sets off again once the target is
        // more than 2 + 1 = 3 units away.
        move.StopDistance = 2f;
        move.StopStartMargin = 1f;
        List<string> events = Record(move);

        move.Follow(target);
        Run(0.2f);
        // The target is 1 unit away, within the stop distance, so nothing starts.
        Assert.Empty(events);
        target.transform.position = new Vector3(10f, 0f, 0f);
        Run(3f, () => events.Count == 2);
        // The target at 10 is far enough; the mover stops 2 short, at 8, after raising start and
        // stop.
        Assert.Equal(new Vector3(8f, 0f, 0f), move.transform.position);
        target.transform.position = new Vector3(10.5f, 0f, 0f);
        // 10.5 is only 2.5 away, inside 3, so no new start is raised, though it is still
        // following.
        Run(0.2f);
        Assert.Equal(2, events.Count);
        Assert.True(move.Active);
    }

    [Fact]
    public void MoveToAcceleratesUpToItsMaxSpeedOrStartsAtIt()
    {
        Boot();
        MoveTo accelerating = CreateAwake<MoveTo>("A");
        MoveTo instant = CreateAwake<MoveTo>("B");
        foreach (MoveTo move in new[] { accelerating, instant })
        {
            move.MaxSpeed = 10f;
            move.MoveToward(100f, 0f);
        }
        // Acceleration is set after MoveToward has started and still applies.
        accelerating.Acceleration = 10f;
        instant.Acceleration = 0f;

        Run(1f);
        // From rest at 10 units per s squared, the mover reaches 10 units per s after 1 s, having
        // covered 0.5 * 10 * 1 * 1 = 5 units; the instant one covers 10.
        Assert.InRange(accelerating.transform.position.x, 4.9f, 5.3f);
        Assert.InRange(instant.transform.position.x, 9.9f, 10.1f);
    }

    [Fact]
    public void MoveToInLocalCoordinatesReachesTheObjectWhereItWasAsked()
    {
        Boot();
        GameObject parent = Create("Parent", null, null);
        parent.transform.position = new Vector3(10f, 0f, 0f);
        MoveTo move = Create("Local", parent, null, typeof(MoveTo)).GetComponent<MoveTo>();
        // Set before Wake, so the mover works in its parent's coordinates.
        Set(move, "absoluteCoordinates", false);
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(12f, 3f, 0f);
        Wake(parent);

        move.MoveToward(target);
        // The goal is taken from the target at the call: moving it afterwards does not change
        // where the mover goes.
        target.transform.position = Vector3.zero;
        Run(3f, () => !move.IsMoving());
        // Local (2, 3) under a parent at x 10 is the target's old world position, (12, 3).
        Assert.Equal(new Vector3(2f, 3f, 0f), move.transform.localPosition);
        Assert.Equal(new Vector3(12f, 3f, 0f), move.transform.position);
    }

    [Fact]
    public void RotateToGoesTheLongWayPastAFullTurnAndCompletesOnce()
    {
        Boot();
        RotateTo rotate = CreateAwake<RotateTo>("Rotor");
        int completed = 0;
        rotate.RotationComplete += () => completed++;

        // 450 degrees is more than a full turn, and the rotor is expected to travel the whole way
        // rather than stop at 90.
        rotate.RotateToward(450f);
        Run(1.5f);
        Assert.InRange(rotate.Angle, 100f, 400f);
        Run(5f, () => completed > 0);
        Assert.Equal(450f, rotate.Angle);
        // Angle keeps the full 450 while the transform shows the same turn as 90.
        Assert.Equal(90f, rotate.transform.localEulerAngles.z, 3);
        Assert.False(rotate.Active);
        // Stopping after completion raises no second completion event.
        rotate.StopRotate();
        Assert.Equal(1, completed);
    }

    [Fact]
    public void AngleFadeOnABodyTurnsItByItsLocalAngleUnderARotatedGrandparent()
    {
        Boot();
        GameObject grandparent = Create("Grandparent", null, null);
        grandparent.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        GameObject arm = Create("Arm", Create("Parent", grandparent, null), null, typeof(Rigidbody2D), typeof(AngleFade));
        arm.layer = (int)Layer.Enemies;
        // Gravity is off, so the body keeps its place while it turns.
        arm.GetComponent<Rigidbody2D>().gravityScale = 0f;
        AngleFade fade = arm.GetComponent<AngleFade>();
        Set(fade, "important", true);
        Set(fade, "maxValue", 10f);
        Wake(grandparent);

        // The body turns by world angles: the local 10 is 100 in the world.
        fade.FadeIn(0.5f);
        Run(1f);
        Assert.Equal(10f, arm.transform.localEulerAngles.z, 3);
        Assert.Equal(100f, arm.transform.eulerAngles.z, 3);
    }

    /// <summary>A vertical variation of magnitude 2 around y 5, woken without a frame: where it
    /// starts is checked.</summary>
    private static GameObject Bobber(string name, float periodOffset, bool keepStartPosition)
    {
        GameObject obj = Create(name, null, null, typeof(VerticalVariation));
        obj.transform.position = new Vector3(0f, 5f, 0f);
        VerticalVariation variation = obj.GetComponent<VerticalVariation>();
        Set(variation, "magnitude", 2f);
        Set(variation, "periodOffset", periodOffset);
        Set(variation, "keepStartPosition", keepStartPosition);
        obj.SetActive(true);
        return obj;
    }

    private static List<string> Record(MoveTo move)
    {
        List<string> events = new List<string>();
        move.StartMoving += () => events.Add("start");
        move.StopMoving += () => events.Add("stop");
        return events;
    }
}
