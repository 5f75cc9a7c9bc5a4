using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the object it sits on (the camera) around its place: briefly for a hit or the door,
/// longer while Simorgh flies over.
/// </summary>
public class CameraShake : MonoBehaviour
{
    // Shake size in units for Soft, Hard and VeryHard, in ShakeType order.
    private static readonly float[] Amplitudes = { 0.05f, 0.15f, 0.3f };
    private const float ShakeDuration = 0.3f;
    // Simorgh flies for two seconds before RadAsa strikes.
    private const float SimorghDuration = 2f;

    private IEnumerator mShake;
    private Vector3 mOrigin;

    public void Shake(ShakeType type)
    {
        StartShake(Amplitudes[(int)type], ShakeDuration);
    }

    public void DoorShake()
    {
        Shake(ShakeType.Soft);
    }

    public void SimorghFly()
    {
        StartShake(Amplitudes[(int)ShakeType.VeryHard], SimorghDuration);
    }

    /// <summary>
    /// A new shake replaces the one running, from the place that one started at.
    /// </summary>
    private void StartShake(float amplitude, float duration)
    {
        if (mShake != null)
            StopCoroutine(mShake);
        else
            mOrigin = transform.localPosition;

        mShake = ShakeFor(amplitude, duration);
        StartCoroutine(mShake);
    }

    private IEnumerator ShakeFor(float amplitude, float duration)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            transform.localPosition = mOrigin + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
            yield return null;
        }

        transform.localPosition = mOrigin;
        mShake = null;
    }
}
