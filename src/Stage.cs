/*
 * Sets up a level when it loads. Awake applies the WorldAsset's tower material and stores its
 * score. OnEnable sets the water's rising speed, resets the progress bar and clears the jump
 * state. Start resets the ball and records where it begins. StartGame tells child components that
 * play has begun.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Stage : MonoBehaviour
{

    public WorldAsset world;

    public float speedWater;
    
    public Vector3 initPosBall { get; private set; }

    private void Awake() {
        if (world) {
            var cylinder = GameObject.FindGameObjectWithTag("Cylinder");
            cylinder.GetComponent<MeshRenderer>().material = world.towerMaterial;
            // Stores this world's winning score under a PlayerPrefs key for other code to read.
            PlayerPrefs.SetInt("CurrentLevelScoreToWin", world.levelScore);
        }
    }

    private void OnEnable()
    {
        // Zero leaves the water's displacementSpeed FSM variable as it was.
        if (speedWater != 0)
        {
            var water = FindObjectOfType<WaterDeath>();

            if (water != null && water.fsm != null)
            {
                water.fsm.FsmVariables.GetFsmFloat("displacementSpeed").Value = speedWater;
            }
        }

        var progress = FindObjectOfType<Progress>();
        if(progress)
            progress.InitProgressBar();
        TouchableManager.state = TouchableManager.STATE_JUMP.NONE;
    }

    // Start is called before the first frame update
    void Start()
    {
        var ball = GameObject.FindWithTag("Ball");
        ball.transform.localScale = Vector3.one;
        initPosBall = ball.transform.position;
        ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        ScorerManager.Instance.keyImage.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartGame() {
        // Reaches OnStartGame on this object and its children, such as an enemy's, with no error
        // where no component defines it.
        BroadcastMessage("OnStartGame", SendMessageOptions.DontRequireReceiver);
    }
}
