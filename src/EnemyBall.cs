/*
 * Runs a pooled enemy ball through a timed life. OnEnable clears any leftover motion from the pool
 * and starts a one-frame-delayed push using initialForce. Update then moves the ball from INIT to
 * LIVE with a 10-second countdown. When the countdown ends the ball reaches DEAD and is handed
 * back to LeanPool. Awake caches the Rigidbody before the first OnEnable uses it.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;
using UnityEngine.Events;

public class EnemyBall : MonoBehaviour
{

    // define ball state
    public enum STATE
    {
        INIT,
        LIVE,
        DEAD
    };

    public Vector3 initialForce { get; set; }


    Rigidbody rb;


    public STATE state;


    float timeLive = 0;


    /// <summary>
    /// Velocities are zeroed on every enable, so a reused ball does not keep the speed it had when
    /// it was despawned.
    /// </summary>
    void OnEnable()
    {
        state = STATE.INIT;
        // kill velocity
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        //start Move
        StartCoroutine(AddForce());
    }

    /// <summary>
    /// Waits one frame before pushing. EnemyBallSpawner assigns initialForce only after
    /// LeanPool.Spawn returns, so the force is read after that assignment.
    /// </summary>
    IEnumerator AddForce()
    {
        yield return 0;

        //Move on Z axis
        rb.AddForce(initialForce);
    }

    void OnDisable()
    {
    }

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case STATE.INIT:
                timeLive = 10f; //10 sec
                state = STATE.LIVE;
                break;

            // With a 10 s start, the ball dies after its frame deltas add up to 10 s.
            case STATE.LIVE:
                timeLive -= Time.deltaTime;

                if (timeLive <= 0)
                {
                    state = STATE.DEAD;
                }
                break;

            case STATE.DEAD:
                
                LeanPool.Despawn(this, 0);
                
                break;
        }
    }
}
