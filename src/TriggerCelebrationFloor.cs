using System;
using UnityEngine;

public class TriggerCelebrationFloor : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Runs every physics step while overlapping, so a body keeps getting an upward, slightly
    /// tilted impulse of 350 to 450 until it leaves.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        Rigidbody2D rb = other.attachedRigidbody;
        Vector2 direction = new Vector2(UnityEngine.Random.RandomRange(-0.5f, 0.5f), 1f);
        rb.AddForce(direction * UnityEngine.Random.Range(350f, 450f), ForceMode2D.Impulse);
        rb.AddTorque(UnityEngine.Random.Range(-100,100));
    }
}
