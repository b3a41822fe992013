using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress bar of the Playing screen: how far the ball has climbed from its start to the Goal.
/// </summary>
public class Progress : MonoBehaviour
{
    public Image bar;

    Ball ball;
    float startHeight;
    float goalHeight;

    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }

    public void InitProgressBar()
    {
        startHeight = ball.initialPosition.y;
        GameObject goal = GameObject.Find("Goal");
        goalHeight = goal ? goal.transform.position.y : startHeight;
        bar.fillAmount = 0;
    }

    void Update()
    {
        if (ball && goalHeight > startHeight)
            bar.fillAmount = Mathf.Clamp01((ball.transform.position.y - startHeight) / (goalHeight - startHeight));
    }
}
