/*
 * A hero variant that can fire a strengthened shot. While tripleCharged is set, AttackShoot fires
 * a LarryShot with 1.5 times the hero's effective damage instead of the normal bullet.
 */
using UnityEngine;

public class HeroLarry : HeroBase
{
    [HideInInspector] public bool tripleCharged = false;

    public override void AttackShoot()
    {
        // A missing or dead target triggers a fresh search instead of a shot on this call.
        if (shootingTarget == null || !shootingTarget.IsAlive)
        {
            CheckForShootingTargets();
        }
        else if (readyToShoot)
        {
            if (attackShootingCallback != null)
            {
                attackShootingCallback.Invoke();
            }
            if (tripleCharged)
            {
                tripleChargedShot();
            }
            else
            {
                FireBullet();
            }
            // Cleared after either kind of shot, so the base attack timing decides when the next
            // one may fire.
            readyToShoot = false;
        }
    }

    private void tripleChargedShot()
    {
        if (shootingTarget != null)
        {
            var lookRotation = Quaternion.LookRotation(shootingTarget.transform.position - transform.position);
            // Only the y and w parts of the look rotation are kept, so the model turns toward the
            // target without tilting.
            lookRotation.x = 0;
            lookRotation.z = 0;
            modelObject.transform.rotation = lookRotation;

            if (attackSoundShoot != null)
            {
                // The integer Random.Range(1, 4) yields 1, 2 or 3, so the sound plays on about one
                // shot in three.
                if (Random.Range(1, 4) == 2)
                {
                    var sound = PoolingManager.spawn(audioPrefab);
                    var audioSource = sound.GetComponent<AudioSource>();

                    audioSource.PlayOneShot(attackSoundShoot);
                    audioSource.pitch = Random.Range(1, 4);

                    // Returns the pooled sound object once the clip has had time to finish.
                    PoolingManager.despawnAfterDelay(sound, attackSoundShoot.length);
                }
            }

            var bulletLarry = PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
            var damage = new Damage();
            // Values are truncated to int after scaling, e.g. damageLow 7 becomes 10 (10.5
            // truncated).
            damage.damageLow = (int)(effectiveDamage.damageLow * 1.5f);
            damage.damageHigh = (int)(effectiveDamage.damageHigh * 1.5f);
            damage.damageAOEHigh = (int)(effectiveDamage.damageAOEHigh * 1.5f);
            damage.damageAOELow = (int)(effectiveDamage.damageAOELow * 1.5f);
            Debug.Log(effectiveDamage.damageLow + " :effective dam low");
            Debug.Log(damage.damageLow + " :damage low");
            // The bullet is only set up when the spawned object carries a LarryShot.
            if (bulletLarry.GetComponent<LarryShot>() != null)
            {
                bulletLarry.GetComponent<LarryShot>().SetReady(shootingTarget, damage, gameObject, false);
            }
        }
    }
}
