/*
 * Checks, once with the mouse and once with a touch, that taps, long presses and drags on an
 * object with a collider reach its tap, long-press and drag-trail components. The test builds a
 * ball in the running app and logs the tap and long-press events. A local Finger helper turns each
 * phase into touch or mouse input and steps frames, and the test then compares the log and the
 * trail's line with the expected events.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static StartScene;
using static UnityEngine.EngineHost;

public class GestureTests
{
    // The scene's FingerGestures drives the toolbox components on the object under the finger,
    // fed as the mouse or as a touch: quick taps are counted (the component takes only its count), a
    // press held still is a long press and no tap, and a drag that starts on the object runs its trail.
    [Theory, InlineData(false), InlineData(true)]
    public void TapsLongPressesAndDragsReachTheToolboxOnTheObjectUnderTheFinger(bool touch)
    {
        TestApp.Start();
        List<string> log = new List<string>();
        GameObject ball = Part("Ball", null, "bone", new Vector3(0, 5, -10), Vector3.one).gameObject;
        ball.AddComponent<Collider>();
        TBTap tap = Add<TBTap>(ball, ("tapCount", 2));
        TBLongPress press = Add<TBLongPress>(ball);
        Add<DragTrail>(ball, ("lineRendererPrefab", Prefab("Line", false).AddComponent<LineRenderer>()));
        tap.OnTap += t => log.Add("tap " + t.FingerPos);
        press.OnLongPress += p => log.Add("press " + p.FingerPos);
        Step();
        // The trail's LineRenderer is looked up only after one step, under the ball's children.
        LineRenderer line = ball.GetComponentInChildren<LineRenderer>();
        Vector2 at = Camera.main.WorldToScreenPoint(ball.transform.position);

        // With touch, one touch carries the phase. With the mouse, button 0 is pressed on Began
        // and released on Ended, and other phases only move the pointer. After an Ended touch, the
        // touches are cleared so the next frame has no finger down.
        void Finger(Vector2 p, TouchPhase phase, int frames = 1)
        {
            if (touch) SetTouches(new Touch { position = p, phase = phase });
            else
            {
                MoveMouse(p);
                if (phase == TouchPhase.Began) PressMouse(0);
                if (phase == TouchPhase.Ended) ReleaseMouse(0);
            }
            Step(frames);
            if (touch && phase == TouchPhase.Ended) SetTouches();
        }
        void Tap() { Finger(at, TouchPhase.Began); Finger(at, TouchPhase.Ended); }

        // tapCount is 2, so the first tap logs nothing and the second logs one event at the ball's
        // screen point.
        Tap();
        Assert.Empty(log);
        Tap();
        Assert.Equal(new[] { "tap " + at }, log);
        // A tap, 15 idle frames and two more taps add exactly one event, so these three taps never
        // count as two pairs.
        Tap();
        Step(15);
        Tap();
        Tap();
        Assert.Equal(2, log.Count);
        Step(15);
        Tap();
        // The finger is held still for 25 frames with no event yet. Only after 45 frames does the
        // release log a press, and the held finger adds no tap alongside the lone tap before it.
        Finger(at, TouchPhase.Began);
        Finger(at, TouchPhase.Stationary, 25);
        Assert.Equal(2, log.Count);
        Finger(at, TouchPhase.Stationary, 20);
        Finger(at, TouchPhase.Ended);
        Assert.Equal(new[] { "tap " + at, "tap " + at, "press " + at }, log);

        // A drag that begins at the screen origin, off the ball, leaves the line disabled. The
        // same 40-pixel drag begun on the ball enables it.
        Finger(Vector2.zero, TouchPhase.Began);
        Finger(new Vector2(40, 0), TouchPhase.Moved);
        Assert.False(line.enabled);
        Finger(new Vector2(40, 0), TouchPhase.Ended);
        Finger(at, TouchPhase.Began);
        Finger(at + new Vector2(40, 0), TouchPhase.Moved);
        Assert.True(line.enabled);
        // When the ball moves mid-drag, the line runs from its first position, (0, 5, -10), to its
        // new one, (1, 5, -10).
        ball.transform.position = new Vector3(1, 5, -10);
        Finger(at + new Vector2(40, 0), TouchPhase.Moved);
        Assert.Equal(new Vector3(0, 5, -10), line.GetPosition(0));
        Assert.Equal(new Vector3(1, 5, -10), line.GetPosition(1));
        // Release disables the line, and the drag has added no tap or press to the log.
        Finger(at + new Vector2(40, 0), TouchPhase.Ended);
        Assert.False(line.enabled);
        Assert.Equal(3, log.Count);
    }
}
