/*
 * Fires a single beam at one enemy when triggered, carrying void damage equal to the hero's
 * effective damage times damageMultiplier. The target is picked in order: the hero's melee target,
 * then its shooting target if that is an EnemyAI, then the nearest enemy within BeamRange.
 * CheckIfReady defers to the base readiness only while some enemy-layer collider lies within
 * BeamRange.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SkillDevestate : SkillBase
{
    [SerializeField] private GameObject RayBullet;

    [SerializeField] private int damageMultiplier;
    [SerializeField] private int BeamRange;

    private Damage laserDamage = new Damage();
    
    public override void Trigger()
    {
        base.Trigger();

        if (self == null)
        {
            return;
        }
        
        //x2 damage
        laserDamage.damageLow = self.effectiveDamage.damageLow * damageMultiplier;
        laserDamage.damageHigh = self.effectiveDamage.damageHigh * damageMultiplier;
        laserDamage.isVoid = true;

        if (self.CheckForMeleeTargets() && self.meleeTarget != null)
        {
            FireAtTarget(self.meleeTarget);
        }
        else if (self.CheckForShootingTargets() && self.shootingTarget != null)
        {
            if (self.shootingTarget is EnemyAI ai)
            {
                FireAtTarget(ai);
            }
        }
        else
        {
            EnemyAI enemy = GlobalFunctions.Calc.GetClosestEnemy(gameObject, BeamRange);
            if (enemy != null)
            {
                FireAtTarget(enemy);
            }
        }
    }

    private void FireAtTarget([NotNull] EnemyAI enemy)
    {
        if (self == null)
        {
            return;
        }
        
        GameObject newRay;
        newRay = PoolingManager.spawn(RayBullet, self.bulletSpawnPoint.transform.position,
            self.bulletSpawnPoint.transform.rotation);
        Beam RayScript = newRay.GetComponent<Beam>();
        RayScript.SetReady(enemy, laserDamage, self.gameObject, false);
    }

    public override bool CheckIfReady()
    {
        Collider[] listOfDetectedObjects =
            Physics.OverlapSphere(transform.position, BeamRange, GlobalConstants.enemyLayerMask);
        if (listOfDetectedObjects != null && listOfDetectedObjects.Length > 0)
        {

            return base.CheckIfReady();
        }
        else
        {
            return false;
        }
    }
}
