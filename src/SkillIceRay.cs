/*
 * Shoots one ice beam per trigger, carrying void damage equal to the hero's effective damage times
 * damageMultiplier. It aims at the hero's melee target first, then at its shooting target when
 * that is an EnemyAI, and otherwise at the closest enemy within BeamRange. CheckIfReady defers to
 * the base only while some enemy-layer collider is inside BeamRange.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SkillIceRay : SkillBase
{
    [SerializeField] private GameObject RayBullet;

    [SerializeField] private int damageMultiplier;
    [SerializeField] private int BeamRange;

    private Damage IceDamage = new Damage();
    
    public override void Trigger()
    {
        base.Trigger();

        if (self == null)
        {
            return;
        }
        
        //x2 damage
        IceDamage.damageLow = self.effectiveDamage.damageLow * damageMultiplier;
        IceDamage.damageHigh = self.effectiveDamage.damageHigh * damageMultiplier;
        IceDamage.isVoid = true;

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
        Beam IceScript = newRay.GetComponent<Beam>();
        IceScript.SetReady(enemy, IceDamage, self.gameObject, false);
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
