using System.Collections;
using UnityEngine;

/// <summary>
/// Carries out the jump steps that TouchableManager walks through on the current ball.
/// </summary>
public class Handler : Singleton<Handler>
{
    public GameManager gameManager;

    Ball ball;

    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }

    /// <summary>
    /// A new jump: the stretch sound may play again.
    /// </summary>
    public void OnStart()
    {
        ball.playedStretchSound = false;
    }

    /// <summary>
    /// Holds the ball still in the air and shows the predicted trajectory. Ball.Restart turns
    /// gravity back on.
    /// </summary>
    public void OnAnchored()
    {
        Rigidbody rb = ball.GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;
        ball.showLine = true;
    }

    /// <summary>
    /// The aim follows the moving finger.
    /// </summary>
    public void OnAiming()
    {
        TouchableManager.Instance.posInit = FingerGestures.Touches[0].Position;
        ball.PlayStretchSound();
    }

    public IEnumerator OnFinish()
    {
        ball.showLine = false;
        ball.GetComponent<Rigidbody>().useGravity = true;
        ball.ApplyForce(TouchableManager.Instance.posEnd - TouchableManager.Instance.posInit);
        ball.PlayReleaseSound();
        yield break;
    }
}
