using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera by random offsets that are taken back each frame, so panning during a shake
/// is kept. A new shake replaces a running one.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public float m_duration = 0.5f;
    public float m_magnitude = 0.1f;

    private Coroutine m_shakeCoroutine;
    private Vector3 m_offset;

    public void DoShake()
    {
        DoShake(m_duration, m_magnitude);
    }

    public void DoShake(float duration, float magnitude)
    {
        if (m_shakeCoroutine != null)
            StopCoroutine(m_shakeCoroutine);

        m_shakeCoroutine = StartCoroutine(Shake(duration, magnitude));
    }

    private IEnumerator Shake(float duration, float magnitude)
    {
        float timeLeft = duration;
        while (timeLeft > 0f)
        {
            SetOffset(Random.insideUnitSphere * magnitude);
            yield return null;
            timeLeft -= Time.deltaTime;
        }

        SetOffset(Vector3.zero);
        m_shakeCoroutine = null;
    }

    private void SetOffset(Vector3 offset)
    {
        transform.localPosition += offset - m_offset;
        m_offset = offset;
    }

    void OnDisable()
    {
        SetOffset(Vector3.zero);
        m_shakeCoroutine = null;
    }
}
