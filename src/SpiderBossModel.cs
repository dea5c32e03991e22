/*
 * Spawns pooled particle effects at the spider model's position for the stun, the long-range shot
 * and the crawl, and shakes the main camera. Every prefab in the chosen list is spawned and its
 * ParticleSystem played, so each prefab needs one on its root object, and an empty list does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpiderBossModel : MonoBehaviour
{
    public EnemyBossSpider spiderBoss;
    public List<GameObject> stunVFX;
    public List<GameObject> longRangeShotVFX;
    public List<GameObject> crawlVFX;

    public void StunVFX()
    {
        foreach (var vfx in stunVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx.gameObject, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }

    }

    public void LongRangeShotVFX()
    {
        foreach (var vfx in longRangeShotVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx.gameObject, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }
    }

    public void CrawlVFX()
    {
        foreach (var vfx in crawlVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx.gameObject, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }
    }

    public void CamShake()
    {
        // Needs a ShakeCamera component on the main camera, as the boss coroutines also do.
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
    }
}
