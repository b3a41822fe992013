/*
 * Controls the player ball. Each time it is enabled, it registers with the scene's managers. While
 * the player aims, it draws a predicted arc. It applies the launch impulse, plays bounce and aim
 * sounds, and changes skin by replacing itself with another prefab. Prediction writes into static
 * 40-slot arrays that every Ball shares.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[System.Serializable]
public class BallEvent : UnityEvent<Ball>
{
}

public class Ball : BaseKustomFSM
{
    public BallEvent OnBallSkinChanged;

    GameManager gameManager;

    public AudioClip stretchSound;
    public AudioClip releaseSound;
    public AudioClip bounceSound;
    Rigidbody rb;
    AudioSource audioSource;
    SphereCollider sphereCollider;
    /// <summary>
    /// Half the collider's height, set in Start; ISGROUNDED casts this far plus 0.1 downward.
    /// </summary>
    float distToGround;

    public LineRenderer lineRenderer;
    public static Vector3[] resultsPlot = new Vector3[40];
    public static float[] resultsTime = new float[40];

    /// <summary>
    /// Lets PlayStretchSound start its clip only once; this class only ever sets it to true.
    /// </summary>
    public bool playedStretchSound { get; set; }

    public Vector3 initialPosition;


    private void Awake()
    {
        transform.position = initialPosition;
    }

    void OnEnable()
    {
        // Runs for every new instance that SetSkin spawns, so the listeners always hold the
        // current ball; each object looked up here must already exist in the scene.
        gameManager = FindObjectOfType<GameManager>();
        gameManager.OnChangeSkin(this);
        FindObjectOfType<GameCamera>().OnChangeSkin(this);
        Handler.Instance.OnChangeSkin(this);
        FindObjectOfType<WaterDeath>().OnChangeSkin(this);
        FindObjectOfType<Menu_Root>().OnChangeSkinBroadcast(this);

        // The goal is optional and is notified only when an object named Goal exists.
        if (GameObject.Find("Goal"))
            GameObject.Find("Goal").GetComponent<PlayMakerFSM>().SendEvent("OnChangeSkin");
    }

    // Use this for initialization
    void Start()
    {
        base.Start();

        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>();
        sphereCollider = GetComponent<SphereCollider>();
        distToGround = sphereCollider.bounds.extents.y;
    }

    public bool showLine { get; set; }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.F1))
        {
            SetSkin(1);
        }
        else if (Input.GetKeyUp(KeyCode.F2))
        {
            SetSkin(2);
        }
        else if (Input.GetKeyUp(KeyCode.F3))
        {
            SetSkin(3);
        }
        else if (Input.GetKeyUp(KeyCode.F4))
        {
            SetSkin(4);
        }
        else if (Input.GetKeyUp(KeyCode.F5))
        {
            SetSkin(5);
        }
        else if (Input.GetKeyUp(KeyCode.F6))
        {
            SetSkin(6);
        }

        if (showLine)
        {
            if (!lineRenderer.enabled)
                lineRenderer.enabled = true;

            // Drag from the touch start to the current point, scaled by 0.01: a difference of
            // (300, 200) gives (3, 2).
            Vector3 force = (Vector3)(TouchableManager.Instance.posEnd - TouchableManager.Instance.posInit) * 0.01f;

            // Predict will fill resultsPlot and resultsTime.
            Predict(rb, transform.position, force, 40);
            foreach (Vector3 v in resultsPlot)
            {
                // Set line renderer's positions.
                lineRenderer.positionCount = 40;
                lineRenderer.SetPositions(resultsPlot);
            }
        }
        else
        {
            if (lineRenderer.enabled)
                lineRenderer.enabled = false;
        }
    }

    /// <summary>
    /// VelocityChange ignores mass, so the scaled vector goes straight into velocity: (300, 200, 0)
    /// adds (3, 2, 0).
    /// </summary>
    public void ApplyForce(Vector3 force)
    {
        rb.AddForce(force * 0.01f, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Euler integration on substeps, each the fixed step divided by the solver velocity
    /// iterations. Each step adds gravity, applies the drag factor, moves the position, and stores
    /// the point and elapsed time. With fixedDeltaTime 0.02 and one iteration, 40 steps span 0.8 s.
    /// steps must not exceed 40, the size of the arrays.
    /// </summary>
    public void Predict(Rigidbody rigidbody, Vector3 pos, Vector3 velocity, int steps)
    {
        float timeStep = Time.fixedDeltaTime / Physics.defaultSolverVelocityIterations;
        Vector3 gravityAccel = Physics.gravity * timeStep * timeStep;
        float drag = 1f - timeStep * rigidbody.drag;
        Vector3 moveStep = velocity * timeStep;
        float time = 0f;
        for (int i = 0; i < steps; ++i)
        {
            time += timeStep;
            moveStep += gravityAccel;
            moveStep *= drag;
            pos += moveStep;
            resultsPlot[i] = pos;
            resultsTime[i] = time;
        }
    }

    public void Restart()
    {
        // Fetches the Rigidbody again so this works even before Start has run; without one,
        // nothing is reset.
        rb = GetComponent<Rigidbody>();
        if (rb)
        {
            rb.velocity = Vector3.zero;
            rb.useGravity = true;
            transform.position = initialPosition;

            if (fsm)
            {
                fsm.enabled = true;
                fsm.Fsm.Stop();
                fsm.Fsm.Start();
            }
        }
    }

    /// <summary>
    /// Each case loads a prefab from Resources, moves it to this ball's position and destroys this
    /// object; any other index does nothing.
    /// </summary>
    public void SetSkin(int ballIndex)
    {
        GameObject newBall = null;
        switch (ballIndex)
        {
            case 1:
                newBall = Instantiate(Resources.Load("Balls/Ball_01")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;
            case 2:
                newBall = Instantiate(Resources.Load("Balls/Ball_Foam")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;
            case 3:
                newBall = Instantiate(Resources.Load("Balls/Ball_Holes")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;
            case 4:
                newBall = Instantiate(Resources.Load("Balls/Ball_Sharp")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;
            case 5:
                newBall = Instantiate(Resources.Load("Balls/Ball_Soccer")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;
            case 6:
                newBall = Instantiate(Resources.Load("Balls/Ball_Toy")) as GameObject;
                newBall.transform.position = transform.position;
                Destroy(gameObject);
                break;

            default:
                break;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (audioSource)
        {
            audioSource.clip = bounceSound;
            // Volume rises with impact speed: 50 gives 0.5, and 100 or more clamps to 1.
            float vol = collision.relativeVelocity.magnitude * 0.01f;
            audioSource.volume = Mathf.Clamp01(vol);
            audioSource.Play();
        }
    }

    public void PlayReleaseSound()
    {
        audioSource.volume = 1;
        audioSource.clip = releaseSound;
        audioSource.Play();
    }

    public void PlayStretchSound()
    {
        audioSource.volume = 1;
        audioSource.clip = stretchSound;
        // Plays only when the source is silent and the latch is clear, so repeated calls while
        // stretching sound once.
        if (!audioSource.isPlaying && !playedStretchSound)
        {
            playedStretchSound = true;
            audioSource.Play();
        }
    }

    public bool ISGROUNDED()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
    }

    public void GOAL()
    {
        GameObject goal = GameObject.Find("Goal");

        // Needs an object named Goal; position and scale tween together over one second, so the
        // ball shrinks into the goal.
        transform.DOMove(goal.transform.position, 1f);
        transform.DOScale(0f, 1f);
    }

}
