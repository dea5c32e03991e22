/*
 * Despawns its pooled explosion object after a 0.1 second WaitForSecondsTimeManager wait, once
 * RemoveAfterAnimation is called.
 */
using System.Collections;
using UnityEngine;

public class RocketExplosion : MonoBehaviour
{
    public void RemoveAfterAnimation()
    {
        StartCoroutine(WaitForExplosionToFinish());
    }

    IEnumerator WaitForExplosionToFinish()
    {
        yield return new WaitForSecondsTimeManager(0.1f);
        PoolingManager.despawn(gameObject);
    }
}
