/*
 * Drives an enemy through methods named after states: IDLE waits five seconds, CALCULATE_NEXT_MOVE
 * picks a point half a unit toward the ball, and MOVE creeps there once OnStartGame has set
 * hasStarted. Any collision raises the "Repos" event, and REPOSITION picks a random nearby point.
 * Meanwhile FixedUpdate keeps turning the body away from the ball.
 */
using UnityEngine;
using System.Collections;

public class ComecocosEnemy : BaseKustomFSM {

	float time;
	Ball ball;
	Vector3 targetPos;
	Rigidbody rb;
	const float _timeToWait = 5;
	bool hasStarted;
	
	/// <summary>
	/// Waits one frame before looking up the Ball, so ball is null at first; FixedUpdate checks for
	/// that.
	/// </summary>
	new IEnumerator Start () {
		base.Start();

		rb = GetComponent<Rigidbody>();
		yield return 0;
		ball = FindObjectOfType<Ball>();
	}
	
	void FixedUpdate()
	{
		if (ball!=null)
		{
			// Looking along the ball-to-enemy direction makes the enemy face away from the ball,
			// turning at most 100 degrees per second.
			Quaternion dest = Quaternion.LookRotation((transform.position - ball.transform.position).normalized);
			rb.rotation = Quaternion.RotateTowards(rb.rotation,dest,100*Time.deltaTime);
		}
	}

	public void OnStartGame()
	{
		hasStarted = true;
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag("Ball"))
		{
		}

		SendEvent("Repos");
	}
	
 
	public void INIT ()
	{
		time = 0;
	}
	
	
	public void IDLE ()
	{
		time += Time.deltaTime;
		
		if(time > _timeToWait)
		{
			time = 0;
			SendEvent("FINISHED");
		}
	}
	
	
	public void CALCULATE_NEXT_MOVE ()
	{
		Vector3 desVector = ball.transform.position - transform.position;
		Vector3 desNormal = desVector.normalized;
		
		targetPos = transform.position + desNormal * 0.5f;
		
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
	}
	
	
	public void MOVE ()
	{
		if (!hasStarted)
		{
			return;
		}
		
		// At 0.25 units per second, the half-unit step covers its distance in about two seconds.
		transform.position = Vector3.MoveTowards(transform.position, targetPos, 0.25f*Time.deltaTime);
		
		if( (transform.position - targetPos).magnitude < 0.03f)
		{
			time = 0;
			SendEvent("FINISHED");
		}
	}
	
	public void REPOSITION ()
	{
		targetPos = transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0) ;
	}
}
