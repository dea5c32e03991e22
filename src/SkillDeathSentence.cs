/*
 * Ranged skill that starts the base cooldown and sets its Damage to the hero's effective low and
 * high damage times damageMultiplier. It then fires one pooled bullet carrying that damage from
 * the hero's bullet spawn point, and spawns a vfx at the skill's position. The target is the melee
 * target if there is one, otherwise the shooting target when it is an EnemyAI, otherwise the
 * closest enemy within radius; if none of these exists, nothing is fired.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SkillDeathSentence : SkillBase
{
    private Damage deathSentenceDamage = new Damage();

    public int radius;
    public int damageMultiplier;
    public GameObject bullet;
    public GameObject vfx;

    public override void Trigger()
    {
        base.Trigger();

        if (self == null)
        {
            return;
        }

        // The damage is recomputed on each trigger, so it follows the hero's current damage. The
        // AOE fields are left as they are.
        deathSentenceDamage.damageLow = self.effectiveDamage.damageLow * damageMultiplier;
        deathSentenceDamage.damageHigh = self.effectiveDamage.damageHigh * damageMultiplier;

        if (self.CheckForMeleeTargets() && self.meleeTarget != null)
        {
            FireAtTarget(self.meleeTarget);

        }
        else if (self.CheckForShootingTargets() && self.shootingTarget != null)
        {
            EnemyAI ea = (self.shootingTarget as EnemyAI);
            if (ea != null)
            {
                FireAtTarget(ea);
            }
        }
        else
        {
            EnemyAI ea = GlobalFunctions.Calc.GetClosestEnemy(this.gameObject, radius);
            if (ea != null)
                FireAtTarget(ea);
        }
    }

    void FireAtTarget([NotNull] EnemyAI enemy)
    {
        if (self == null)
        {         
            return;
        }

        GameObject bulletObject = PoolingManager.spawn(this.bullet, self.bulletSpawnPoint.transform.position, self.bulletSpawnPoint.transform.rotation);

        bulletObject.GetComponent<bulletShot>().SetReady(enemy, this.deathSentenceDamage, self.gameObject, false);
        PoolingManager.spawn(vfx, this.transform.position, Quaternion.identity);
    }

    public override bool CheckIfReady()
    {
        // The skill is ready only when something on the enemy layer is within radius.
        Collider[] hit = Physics.OverlapSphere(transform.position, radius, GlobalConstants.enemyLayerMask);

        return hit != null && hit.Length != 0 && base.CheckIfReady();
    }
}
