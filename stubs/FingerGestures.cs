// Stand-in for FingerGestures (William Ravaine): a plain stand-in with only the members the game
// calls. One finger, read from Input.GetMouseButton(0) / Input.mousePosition once per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        internal int pressId;

        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        public Vector2 StartPosition { get; internal set; }
        public float StarTime { get; internal set; }
        public bool IsDown { get; internal set; }

        /// <summary>True in a frame where the position differs from the previous frame's.</summary>
        public bool IsMoving { get; internal set; }
    }

    static readonly Finger finger = new Finger();
    static readonly List<Finger> touches = new List<Finger>();
    static int lastFrame = -1;
    static int pressCount;

    /// <summary>The fingers now down (this frame's input, whoever reads first).</summary>
    public static IReadOnlyList<Finger> Touches
    {
        get
        {
            Refresh();
            return touches;
        }
    }

    void Update()
    {
        Refresh();
    }

    void OnDestroy()
    {
        touches.Clear();
        finger.IsDown = false;
        finger.IsMoving = false;
        lastFrame = -1;
    }

    static void Refresh()
    {
        if (lastFrame == Time.frameCount)
        {
            return;
        }
        lastFrame = Time.frameCount;
        bool down = Input.GetMouseButton(0);
        Vector2 position = Input.mousePosition;
        if (down && !finger.IsDown)
        {
            finger.IsDown = true;
            finger.pressId = ++pressCount;
            finger.StartPosition = position;
            finger.PreviousPosition = position;
            finger.Position = position;
            finger.StarTime = Time.time;
            finger.IsMoving = false;
            touches.Add(finger);
        }
        else if (down)
        {
            finger.PreviousPosition = finger.Position;
            finger.Position = position;
            finger.IsMoving = position.x != finger.PreviousPosition.x || position.y != finger.PreviousPosition.y;
        }
        else if (finger.IsDown)
        {
            finger.IsDown = false;
            finger.IsMoving = false;
            touches.Clear();
        }
    }
}

public class LongPressGesture
{
    public Vector2 StartPosition { get; internal set; }
    public Vector2 Position { get; internal set; }
    public float ElapsedTime { get; internal set; }
}

/// <summary>
/// Sends OnLongPress(LongPressGesture) to its own GameObject once per press, when the finger has
/// stayed within MoveTolerance of where it went down for Duration seconds.
/// </summary>
public class LongPressRecognizer : MonoBehaviour
{
    public float Duration = 1f;

    /// <summary>Pixels the finger may wander from where it went down.</summary>
    public float MoveTolerance = 10f;

    public string EventMessageName = "OnLongPress";

    int trackedPress;
    bool done;

    void Update()
    {
        IReadOnlyList<FingerGestures.Finger> touches = FingerGestures.Touches;
        if (touches.Count == 0)
        {
            return;
        }
        FingerGestures.Finger finger = touches[0];
        if (finger.pressId != trackedPress)
        {
            trackedPress = finger.pressId;
            done = false;
        }
        if (done)
        {
            return;
        }
        if ((finger.Position - finger.StartPosition).magnitude > MoveTolerance)
        {
            done = true; // moved too far: this press is no long press
            return;
        }
        float elapsed = Time.time - finger.StarTime;
        if (elapsed + 0.0001f >= Duration) // the epsilon absorbs frame-time rounding
        {
            done = true;
            LongPressGesture gesture = new LongPressGesture
            {
                StartPosition = finger.StartPosition,
                Position = finger.Position,
                ElapsedTime = elapsed
            };
            gameObject.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
        }
    }
}
