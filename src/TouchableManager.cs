/*
 * Turns a long press into a jump sequence. OnLongPress records the gesture positions and moves the
 * static state from NONE to START. While the game manager is in "Play Game", Update advances one
 * step per frame: START calls OnStart, ANCHORED calls OnAnchored, and AIMING calls OnAiming while
 * fingers stay down. FINISH runs OnFinish as a coroutine and returns to NONE.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TouchableManager : Singleton<TouchableManager>
{
    public enum STATE_JUMP
    {
        NONE, START, ANCHORED, AIMING, FINISH
    }

    public Handler handler;
    
    public static TouchableManager Instance
    {
        get { return mInstance; }
        set { mInstance = value; }
    }

    public Vector2 posEnd { get; set; }

    public Vector2 posInit { get; set; }

    /// <summary>
    /// Static so Stage can reset it to NONE; state++ in Update relies on the enum members staying
    /// in this order.
    /// </summary>
    public static STATE_JUMP state { get; set; }

    // Start is called before the first frame update
    void Start()
    {

    }


    private void Update()
    {
        if (handler.gameManager.IsState("Play Game"))
        {
            switch (state)
            {
                case STATE_JUMP.NONE:
                    break;
                case STATE_JUMP.START:
                    Handler.Instance.OnStart();
                    state++;
                    break;
                case STATE_JUMP.ANCHORED:
                    Handler.Instance.OnAnchored();
                    state++;
                    break;
                case STATE_JUMP.AIMING:
                    // OnAiming fires only on frames where the first touch moves; once every finger
                    // lifts, the state advances to FINISH.
                    if (FingerGestures.Touches.Count > 0)
                    {
                        if (FingerGestures.Touches[0].IsMoving)
                        {
                            Handler.Instance.OnAiming();
                        }
                    }
                    else
                    {
                        state++;
                    }
                    break;
                case STATE_JUMP.FINISH:
                    StartCoroutine(Handler.Instance.OnFinish());
                    // Returning to NONE lets the next long press start another jump.
                    state = STATE_JUMP.NONE;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }


    public void OnLongPress(LongPressGesture gesture)
    {
        // Presses are ignored while a jump is already under way.
        if (state == STATE_JUMP.NONE)
        {
            posInit = gesture.Position;
            posEnd = gesture.StartPosition;

            state = STATE_JUMP.START;
        }
    }
}
