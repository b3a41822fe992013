/*
 * Works like the coin pickup, with four differences: it spins one turn every two seconds, it
 * spawns the gem popup, it flies toward the top edge 10% in from the left, and it shakes the gem
 * counter before granting the diamond reward.
 */
using UnityEngine;
using DG.Tweening;

public class Diamond : MonoBehaviour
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
        transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * 180);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            Lean.Pool.LeanPool.Spawn(ScorerManager.Instance.scorePopTextGem, transform.position, Quaternion.identity);
            Destroy(sphereCollider);
            StartCoroutine(DiamondTranslation());

        }

    }

    System.Collections.IEnumerator DiamondTranslation()
    {
        yield return 0;

        audioSource.Play();
        // Example: on a screen 1080 pixels wide, the target is pixel 108 along the top edge, 8
        // units in front of the camera.
        Vector3 posTarget = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth * 0.1f, Camera.main.pixelHeight, 8));
        transform.DOMove(posTarget, 0.5f).SetEase(Ease.InCubic);
        transform.DOScale(0.1f, 0.5f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);
        // Destruction is deferred to the end of the frame, so the shake and reward calls still
        // execute.
        Destroy(gameObject);

        ScorerManager.Instance.gems.DOShakeScale(0.2f, 1f, 10, 90, true);
        ScorerManager.Instance.DiamondReward();

    }
}
