using UnityEngine;
using Lean.Pool;


/// <summary>
/// Spawns one enemy ball every frequenceSpawn seconds, but only after OnStartGame.
/// </summary>
public class EnemyBallSpawner : MonoBehaviour
{

    public Transform prefabEnemy;
    public Transform spawnTransform;
    public Vector3 initialForce;
    public float frequenceSpawn = 3;

    float timeToSpawn = 0;

    // if game has fully started
    bool hasStarted = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (hasStarted)
        {
            timeToSpawn += Time.deltaTime;

            if (timeToSpawn >= frequenceSpawn)
            {
                // Resetting to zero drops any overshoot, so the spacing is slightly longer than
                // frequenceSpawn.
                timeToSpawn = 0;

                Transform enemy = LeanPool.Spawn(prefabEnemy, spawnTransform.position, Quaternion.identity);
    
                // force pass forard!
                enemy.GetComponent<EnemyBall>().initialForce = initialForce;
            }
            
        }
        
    }

    // called an event called "OnStartGame" in Playmaker
    public void OnStartGame()
    {
        hasStarted = true;
    }
}
