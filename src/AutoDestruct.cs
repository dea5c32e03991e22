/*
 * Removes its GameObject after destructTime seconds of game time, either by deactivating it or by
 * returning it to the pool. Destruct restarts the timer, OnDisable cancels it, and with onStart
 * set every enable starts the timer.
 */
using System.Collections;
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    public float destructTime;
    public bool onStart = false;
    public bool m_onlySetActiveToFalse;

    private Coroutine currentDestructTimerCoroutine;

    void OnEnable()
    {
        if (onStart == false)
        {
            return;
        }

        Destruct();
    }

    void OnDisable()
    {
        if (currentDestructTimerCoroutine != null)
        {
            StopCoroutine(currentDestructTimerCoroutine);
            currentDestructTimerCoroutine = null;
        }
    }

    public void Destruct()
    {
        // Calling Destruct again restarts the countdown rather than running two timers.
        if (currentDestructTimerCoroutine != null)
        {
            StopCoroutine(currentDestructTimerCoroutine);
        }

        currentDestructTimerCoroutine = StartCoroutine(DestructTimer());
    }

    private IEnumerator DestructTimer()
    {
        yield return new WaitForSecondsTimeManager(destructTime);
        // The handle is cleared first, so OnDisable, which fires when the object is deactivated or
        // despawned, has no coroutine left to stop.
        currentDestructTimerCoroutine = null;

        if (m_onlySetActiveToFalse == true)
        {
            gameObject.SetActive(false);
        }
        else
        {
            PoolingManager.despawn(gameObject);
        }
    }
}
