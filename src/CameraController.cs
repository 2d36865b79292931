/*
 * Gives the match camera a short random jitter. Awake records the resting position, Shake restarts
 * the jitter coroutine from that position, and the coroutine moves the camera each step before
 * putting it back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Match camera: keeps its scene position and shakes briefly on hits.
/// </summary>
public class CameraController : MonoBehaviourSingleton<CameraController>
{
    [SerializeField]
    float shakeTime = 0.2f;
    [SerializeField]
    float shakePower = 0.1f;

    Vector3 startPosition;
    Coroutine shakeCo = null;

    void Awake()
    {
        base.Awake();
        startPosition = transform.position;
    }

    public void ResetPosition()
    {
        // Stops a running shake so it can't move the camera after the reset.
        if (shakeCo != null)
        {
            StopCoroutine(shakeCo);
        }
        transform.position = startPosition;
    }

    public void Shake()
    {
        ResetPosition();
        shakeCo = StartCoroutine(ShakeCamera());
    }

    IEnumerator ShakeCamera()
    {
        // With the defaults, about a dozen offsets, each within ±0.1 on x and y.
        for (float time = 0f; time < shakeTime; time += 0.016666f)
        {
            transform.position = startPosition + new Vector3(Random.Range(-shakePower, shakePower), Random.Range(-shakePower, shakePower), 0f);
            yield return new WaitForSeconds(0.016666f);
        }
        transform.position = startPosition;
    }
}
