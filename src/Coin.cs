/*
 * Spins a pickup one full turn per second. When an object tagged Ball enters its trigger, it
 * spawns the coin score popup and removes its collider. It then flies toward the top-left corner
 * of the screen while shrinking, and grants the coin reward when the flight ends.
 */
using UnityEngine;
using DG.Tweening;

public class Coin : MonoBehaviour
{

    float angle;
    AudioSource audioSource;


    SphereCollider sphereCollider;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        sphereCollider = GetComponent<SphereCollider>();
    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * 360);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            Lean.Pool.LeanPool.Spawn(ScorerManager.Instance.scorePopTextCoin, transform.position, Quaternion.identity);
            // Removing the collider stops more trigger calls from starting a second flight during
            // the half-second animation.
            Destroy(sphereCollider);
            StartCoroutine(CoinTranslation());

        }

    }

    System.Collections.IEnumerator CoinTranslation()
    {
        yield return 0;

        audioSource.Play();
        // Screen point (0, pixelHeight) is the top-left corner, and z = 8 places the target 8
        // units in front of the camera.
        Vector3 posTarget = Camera.main.ScreenToWorldPoint(new Vector3(0, Camera.main.pixelHeight, 8));
        transform.DOMove(posTarget, 0.5f).SetEase(Ease.InCubic);
        transform.DOScale(0.1f, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);
        // Destroy takes effect at the end of the frame, so the shake and reward lines below still
        // run.
        Destroy(gameObject);

        ScorerManager.Instance.coins.DOShakeScale(0.2f, 1f, 10, 90, true);
        ScorerManager.Instance.CoinReward();
    }
}
