// Stand-in for FingerGestures (William Ravaine): a plain stand-in with only the members the game
// calls. One finger, read once a frame from Input.GetMouseButton(0) and Input.mousePosition, which
// the host sets.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public Vector2 Position { get; internal set; }
        public Vector2 StartPosition { get; internal set; }
        public float StartTime { get; internal set; }

        /// <summary>True in a frame where the position differs from the previous frame's.</summary>
        public bool IsMoving { get; internal set; }
    }

    static readonly List<Finger> touches = new List<Finger>();
    static int readFrame = -1;

    /// <summary>The fingers down this frame.</summary>
    public static List<Finger> Touches
    {
        get
        {
            if (readFrame != Time.frameCount)
                Read();
            return touches;
        }
    }

    static void Read()
    {
        readFrame = Time.frameCount;
        Vector2 position = Input.mousePosition;
        if (!Input.GetMouseButton(0))
            touches.Clear();
        else if (touches.Count == 0)
            touches.Add(new Finger { Position = position, StartPosition = position, StartTime = Time.time });
        else
        {
            touches[0].IsMoving = touches[0].Position != position;
            touches[0].Position = position;
        }
    }
}

public class LongPressGesture
{
    public Vector2 Position { get; internal set; }
    public Vector2 StartPosition { get; internal set; }
}

/// <summary>Sends OnLongPress(LongPressGesture) to its object once a press, when the finger has
/// stayed within MoveTolerance pixels of where it went down for Duration seconds.</summary>
public class LongPressRecognizer : MonoBehaviour
{
    public float Duration = 1;
    public float MoveTolerance = 10;

    FingerGestures.Finger recognized;

    void Update()
    {
        if (FingerGestures.Touches.Count == 0)
            return;
        FingerGestures.Finger finger = FingerGestures.Touches[0];
        if (finger == recognized || (finger.Position - finger.StartPosition).magnitude > MoveTolerance)
        {
            recognized = finger;
            return;
        }
        if (Time.time - finger.StartTime >= Duration - 1e-4f)
        {
            recognized = finger;
            gameObject.SendMessage("OnLongPress", new LongPressGesture { Position = finger.Position, StartPosition = finger.StartPosition }, SendMessageOptions.DontRequireReceiver);
        }
    }
}
