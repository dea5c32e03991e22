/*
 * TurnOn and TurnOff each start one fade coroutine toward full or zero alpha, and StartFade stops
 * any fade still running so only one writes the alpha. A fade to zero deactivates the object when
 * it finishes, and OnDisable clears the coroutine handle.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a canvas in and out through its CanvasGroup in real time; after fading out the object
/// is deactivated. Input is blocked while hidden or fading out.
/// </summary>
public class CanvasFader : MonoBehaviour
{
    public float m_fadeDuration = 0.2f;

    private CanvasGroup m_canvasGroup;
    private Coroutine m_fadeCoroutine;

    void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
        if (m_canvasGroup == null)
            m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
    }

    public void TurnOn()
    {
        gameObject.SetActive(true);
        SetInteractable(true);
        StartFade(1f);
    }

    public void TurnOff()
    {
        // An inactive object cannot start a coroutine, so it is only deactivated, with no fade.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }

        SetInteractable(false);
        StartFade(0f);
    }

    private void SetInteractable(bool interactable)
    {
        m_canvasGroup.interactable = interactable;
        m_canvasGroup.blocksRaycasts = interactable;
    }

    private void StartFade(float targetAlpha)
    {
        if (m_fadeCoroutine != null)
            StopCoroutine(m_fadeCoroutine);

        // The new fade starts from the current alpha, so reversing mid-fade carries on smoothly.
        m_fadeCoroutine = StartCoroutine(Fade(targetAlpha));
    }

    private IEnumerator Fade(float targetAlpha)
    {
        float startAlpha = m_canvasGroup.alpha;
        float time = 0f;
        while (time < m_fadeDuration)
        {
            m_canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, time / m_fadeDuration);
            yield return null;
            // Unscaled time keeps fades running while the game is paused. Example: 0.1 s into a
            // 0.2 s fade from 0 to 1, alpha is 0.5.
            time += Time.unscaledDeltaTime;
        }

        // The loop stops before reaching the end, so the exact target is set here; with zero
        // duration this is the only step.
        m_canvasGroup.alpha = targetAlpha;
        m_fadeCoroutine = null;
        if (targetAlpha <= 0f)
            gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Coroutines stop with the object.
        m_fadeCoroutine = null;
    }
}
