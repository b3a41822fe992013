/*
 * Makes the camera follow the current Ball. Each Update it eases toward a point above the ball.
 * While TouchableManager is AIMING it uses a fixed height of 5 and the zoomed depth. Otherwise it
 * uses offsetY and the starting depth. The ball reference is refreshed on every scene load and
 * whenever OnChangeSkin passes a new one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameCamera : MonoBehaviour
{
    public Ball ball;
    public MeshRenderer cylinder;

    //offsetX
    public float MIN_X;
    public float MAX_X;

    //offset (distance in Y between camera and ball)
    public float offsetY;

    public float offsetY_max;

    //offsetX
    public float MIN_X_Zoom;
    public float MAX_X_Zoom;

    //offset (distance in Y between camera and ball)
    public float offsetY_Zoom;

    public float offsetY_max_Zoom;
    //Camera targetPosition
    public static Vector3 targetPos;

    Vector3 zoomPos;
    Vector3 normalPos;
    Camera _camera;

    void OnEnable()
    {
        // This is paired with the removal in OnDisable, so a disabled camera receives no
        // scene-load callbacks.
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }

    // Start is called before the first frame update
    void Start()
    {
        _camera = GetComponent<Camera>();
        normalPos = transform.position;
        // Vector3.forward * -9 is (0, 0, -9), so zoomPos sits 9 units behind the start position.
        // Only its z is used, as the aiming depth.
        zoomPos = transform.position + Vector3.forward * -9;
    }


    Vector3 oldPos;
    // Update is called once per frame
    void Update()
    {
        if (ball)
        {
            if (TouchableManager.state == TouchableManager.STATE_JUMP.AIMING)
            {
                targetPos = new Vector3(ball.transform.position.x, ball.transform.position.y + 5, zoomPos.z);

                // A Lerp with t = Time.deltaTime closes that share of the remaining gap each
                // frame. At 60 fps it covers about 1/60 of the distance per frame, so the camera
                // eases in without overshooting while t stays below 1.
                transform.position = Vector3.Lerp(transform.position, targetPos, 1 * Time.deltaTime);
            }
            else
            {
                targetPos = new Vector3(ball.transform.position.x, ball.transform.position.y + offsetY, normalPos.z);

                transform.position = Vector3.Lerp(transform.position, targetPos, 1 * Time.deltaTime);
            }
        }

    }

    private void LateUpdate()
    {
        oldPos = transform.position;
    }

    void OnLevelLoaded(Scene arg0, LoadSceneMode arg1)
    {
        // Picks the first Ball found among the loaded scenes. If there is none, ball is null and
        // Update's if (ball) check skips following.
        ball = FindObjectOfType(typeof(Ball)) as Ball;
    }


    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }
}
