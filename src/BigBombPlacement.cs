/*
 * Spawns a placement effect where the object stands, waits the delay given to Initialize, spawns
 * an impact effect, passes the position to the caller's callback and returns the object to the
 * pool.
 */
using System.Collections;
using UnityEngine;

using JetBrains.Annotations;

public class BigBombPlacement : MonoBehaviour
{
    #region Fields

    [Header("Settings")]
    [SerializeField] private GameObject placementVFXPrefab;
    [SerializeField] private GameObject impactVFXPrefab;

    private ImpactEvent onImpactCallback;

    private Transform cachedTransform;

    #endregion


    private void Awake()
    {
        cachedTransform = transform;
    }

    //============================================================
    // INITIALIZATION
    //============================================================

    public void Initialize(float impactDelay, [NotNull] ImpactEvent onImpactCallbackToUse)
    {
        // The callback is stored before the coroutine starts because the coroutine invokes it only
        // after the wait.
        onImpactCallback = onImpactCallbackToUse;
        StartCoroutine(HandleImpact(impactDelay));
    }

    private IEnumerator HandleImpact(float imactDelay)
    {
        PoolingManager.spawn(placementVFXPrefab, cachedTransform.position, cachedTransform.rotation);

        yield return new WaitForSecondsTimeManager(imactDelay);

        PoolingManager.spawn(impactVFXPrefab, cachedTransform.position, cachedTransform.rotation);
        onImpactCallback(transform.position);

        // The object goes back to the pool only after the callback has run.
        PoolingManager.despawn(gameObject, false);
    }

    public delegate void ImpactEvent(Vector3 impactPosition);
}
