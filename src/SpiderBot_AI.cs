/*
 * Drives a spider enemy that closes on its melee target and blows itself up. While the target is
 * out of Radius, each AttackMelee call moves toward it at moveSpeed scaled by game time and turns
 * the model to face it. Inside Radius it flags self-destruct and hits itself for its full life.
 * Killed then runs the explosion, spawns gore and blood if they are set and despawns. Without the
 * flag, Killed uses the base behaviour.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SpiderBot_AI : EnemyAI
{
    [SerializeField]
    private float Radius = 0.5f;

    [SerializeField]
    private GameObject ExplosionEffect;

    private bool SelfDestructEngaged;

    public override void AttackMelee([CanBeNull] UnitBase target)
    {
        if (target != null)
        {
            // The comparison is strict, so at a distance of exactly 0.5 the spider keeps moving.
            if (Vector3.Distance(transform.position, target.transform.position) < Radius)
            {
                SelfDestructEngaged = true;
                // Damage equal to the current life, with no source unit.
                TakeHitAndCheckIfKilled(life, null);
                return;
            }
            transform.position =
            Vector3.MoveTowards(transform.position, target.transform.position, Time.deltaTime * stats.moveSpeed * TimeManager.instance.m_gameTimeScale);
            modelObject.transform.LookAt(target.transform.position);
        }
    }

    public override void OnDeathEffect()
    {
        
        if (SelfDestructEngaged)
        {
            base.OnDeathEffect();
            // Area damage uses stats.damage centred on the spider's position.
            DamageCalculator damageCalculator = new DamageCalculator(stats.damage, this.transform.position, null);
            
            PoolingManager.spawn(ExplosionEffect, this.transform.position, new Quaternion());
            
            damageCalculator.CalculateAndGiveDamage();

        }
    }

    public override void Killed()
    {
        if (SelfDestructEngaged)
        {
            
            OnDeathEffect();
            // Clearing the flag after the effects sends any later Killed call through the base
            // path.
            SelfDestructEngaged = false;
            RemoveAsTarget();


            if (goreVFX != null) { GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(PoolingManager.spawn(goreVFX, new Vector3(transform.position.x, 0.5f, transform.position.z), Quaternion.identity)); }
            if (bloodDecal != null) { GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(PoolingManager.spawn(bloodDecal, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.identity)); }

            // The IsDead check makes sure the kill event and win count happen at most once.
            if (IsDead == false)
            {
                RemoveAsTarget();
                EventManager.CallOnEnemyKilled(this);
                // No bounty for a self-destruct, but the kill counts toward winning the level.
                GameController.instance.CollectBounty(0, 0, true);

                Random.Range(1, 4);
                IsDead = true;

                PoolingManager.despawn(this.gameObject, false);
            }
        }
        else
        {
            base.Killed();
        }
    }
}
