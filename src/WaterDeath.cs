/*
 * Animates a rising body of water that kills the ball. Start caches the mesh vertices and gives
 * each one a wave phase. Each frame Update bobs the vertices, moves the object upward and sets its
 * sound volume from the ball's height difference. Touching the ball in the FSM's "Up" state sends
 * it "Die". Restart puts the water back at its Awake position and restarts the FSM.
 */
using System;
using UnityEngine;

public class WaterDeath : BaseKustomFSM
{
    public Ball ball;
    private Mesh mesh;
    private Vector3[] verticesOriginal;
    private Vector3[] modifiedVertices;
    private float[] angles;
    private AudioSource audioSource;

    public float displacementPerSecond;

    private Vector3 initialPosition;
    
    private void Awake()
    {
        initialPosition = transform.position;
    }

    protected override void Start()
    {
        base.Start();
        audioSource = GetComponent<AudioSource>();

        mesh = GetComponent<MeshFilter>().mesh;
        verticesOriginal = mesh.vertices;
        modifiedVertices = new Vector3[mesh.vertices.Length];
        angles = new float[verticesOriginal.Length];
        verticesOriginal = mesh.vertices;

        var angle = 0f;
        // Phases step 0.9 radians per vertex (0, 0.9, 1.8 and so on), so neighbouring vertices bob
        // out of step.
        for (var i = 0; i < angles.Length; i++)
        {
            angles[i] = angle;
            angle += 0.9f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        CalculateVolume();
        
        //Mesh movemente Up and Down
        for (var i = 0; i < verticesOriginal.Length; i++)
        {
            // Moves each vertex up to 0.05 units above or below its original height; the second
            // loop advances phases by 5 radians per second.
            var offsetY = (float)Math.Sin(angles[i]) * 0.05f;
            modifiedVertices[i] = verticesOriginal[i] + new Vector3(0, offsetY, 0);
        }

        mesh.vertices = modifiedVertices;
        mesh.RecalculateNormals();

        for (var i = 0; i < angles.Length; i++)
        {
            angles[i] += 5f * Time.deltaTime;
        }
        
        // Rises displacementPerSecond units per second along the local up axis.
        transform.Translate(Vector3.up * Time.deltaTime * displacementPerSecond);
    }

    private void CalculateVolume()
    {
        if (ball)
        {
            // Only the height difference counts, since both points share the water's x and z. For
            // example, 4 units gives volume 0.6, and 10 or more gives silence.
            var distance = Vector3.Distance(
                new Vector3(transform.position.x, ball.transform.position.y, transform.position.z),
                transform.position
            );

            if (distance < 10)
            {
                audioSource.volume = 1 - distance / 10;
            }
            else
            {
                audioSource.volume = 0;
            }
        }
        else
        {
            audioSource.volume = 0;
        }
    }

    public void Restart()
    {
        if (fsm)
        {
            // Restores the position saved in Awake, then stops and starts the FSM again.
            transform.position = initialPosition;
            fsm.enabled = true;
            fsm.Fsm.Stop();
            fsm.Fsm.Start();
        }
    }

    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }

    private void OnTriggerEnter(Collider other) {
      if (other.CompareTag("Ball") && IsState("Up") && ball) {
        ball.SendEvent("Die");
      }
    }
}
