/*
 * Spawns pooled particle effects at the boss model's position for melee, warcry and stomp, and
 * forwards the melee hit to the KressBoss. Each method spawns every prefab in its list and plays
 * that prefab's ParticleSystem, so each prefab needs one on its root object.
 */
using System.Collections.Generic;
using UnityEngine;

public class KressBossModel : MonoBehaviour
{
    public KressBoss kressBoss;
    public List<GameObject> meleeVFX;
    public List<GameObject> warcryVFX;
    public List<GameObject> stompVFX;
    public void MeleeVFX()
    {
        foreach (var vfx in meleeVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx.gameObject, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }
            
    }

    public void WarcryVFX()
    {
        foreach (var vfx in warcryVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }
    }

    public void StompVFX()
    {
        foreach (var vfx in stompVFX)
        {
            var vfxobject = PoolingManager.spawn(vfx, transform.position, Quaternion.identity);
            vfxobject.GetComponent<ParticleSystem>().Play();
        }
    }
    public void HitMelee()
    {
        // This is where the damage aimed by KressBoss.AttackMeleeTarget is finally dealt.
        kressBoss.HitMelee();
    }
}
