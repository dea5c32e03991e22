/*
 * Fires a timed volley of the hero's bullets. The shots use half the hero's effective damage
 * unless SkillFury has swapped in its own damage through UpgradeToFury.
 */
using System.Collections;
using UnityEngine;

public class SkillRage : SkillBase
{
    private Damage damage = new Damage();
    private bool isFury;
    public int amountOfShots;
    public float durationBetweenShots;

    public void Awake()
    {
        type = SkillTriggerType.ActionQueue;
        // The cooldown equals the volley length: 5 shots 0.2 apart give 1.
        actionCoolDownDuration = durationBetweenShots * amountOfShots;
    }


    public override void Trigger()
    {
        base.Trigger();
        if (self == null)
        {
            return;
        }

        // Once upgraded, the fury damage is kept as given instead of being rebuilt here. Integer
        // halving truncates, so 15 becomes 7.
        if (!isFury)
        {
            damage.damageLow = self.effectiveDamage.damageLow / 2;
            damage.damageHigh = self.effectiveDamage.damageHigh / 2;
        }

        StartCoroutine(FireShots());
    }


    IEnumerator FireShots()
    {
        // Each pass aims at the melee target first, then the shooting target. With neither, no
        // bullet is spawned but the wait still runs, so the volley keeps its full length.
        for (int i = 0; i < amountOfShots; i++)
        {
            if (self.CheckForMeleeTargets() && self.meleeTarget != null)
            {
                GameObject newBullet;
                newBullet = PoolingManager.spawn(self.bulletObject, self.bulletSpawnPoint.transform.position,
                    self.bulletSpawnPoint.transform.rotation);
                bulletShot rageBulletShotScript = newBullet.GetComponent<bulletShot>();
                rageBulletShotScript.SetReady(self.meleeTarget, damage, self.gameObject, false);
            }
            else if (self.CheckForShootingTargets() && self.shootingTarget != null)
            {
                GameObject newBullet;
                newBullet = PoolingManager.spawn(self.bulletObject, self.bulletSpawnPoint.transform.position,
                    self.bulletSpawnPoint.transform.rotation);
                bulletShot rageBulletShotScript = newBullet.GetComponent<bulletShot>();
                rageBulletShotScript.SetReady(self.shootingTarget, damage, self.gameObject, false);
            }


            yield return new WaitForSecondsTimeManager(durationBetweenShots);
        }
    }

    public void UpgradeToFury(Damage furyDamage)
    {
        // Replaces the damage used by later shots and sets isFury so that Trigger leaves it as
        // given.
        damage = furyDamage;
        isFury = true;
    }
}
