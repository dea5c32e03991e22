/*
 * Hits every enemy within radius after a delay, dealing the hero's effective damage times
 * damageMultiplier as void damage. Whirlwind starts one delayed coroutine per EnemyAI found and
 * plays the hero's "Eviscerate" animation.
 */
using System.Collections;
using UnityEngine;

public class SkillEviscerate : SkillBase
{
    public float radius = 2;
    public float duration = 1;
    [SerializeField] private int damageMultiplier;
    private Damage damage = new Damage();

    public override void Trigger()
    {
        base.Trigger();
        // The damage fields are filled after Whirlwind starts the coroutines. This works because
        // each coroutine reads damage only after its wait.
        Whirlwind();
        damage.damageLow = self.effectiveDamage.damageLow * damageMultiplier;
        damage.damageHigh = self.effectiveDamage.damageHigh * damageMultiplier;
        damage.isVoid = true;
    }

    private void Whirlwind()
    {
        Collider[] detectedColliders =
            Physics.OverlapSphere(transform.position, radius, GlobalConstants.enemyLayerMask);
        if (detectedColliders == null)
        {
            return;
        }

        for (int i = 0; i < detectedColliders.Length; i++)
        {
            EnemyAI enemyAI = detectedColliders[i].GetComponent<EnemyAI>();
            if (enemyAI == null)
            {
                continue;
            }

            StartCoroutine(DealDamage(enemyAI));
        }

        if (self != null)
        {
            self.TriggerAnimation("Eviscerate");
        }

    }


    public override bool CheckIfReady()
    {
        Collider[] listOfDetectedObjects =
            Physics.OverlapSphere(transform.position, radius, GlobalConstants.enemyLayerMask);
        // More than three colliders on the enemy layer must be inside the radius, so four or more
        // are needed.
        if (listOfDetectedObjects != null && listOfDetectedObjects.Length > 3)
        {

            return base.CheckIfReady();
        }
        else
        {
            return false;
        }
    }

    IEnumerator DealDamage(EnemyAI EAI)
    {
        // The hit lands halfway through duration, as measured by the game time manager. With
        // duration 1, that is after 0.5.
        yield return new WaitForSecondsTimeManager(duration / 2); 

        // Skips an enemy that compares equal to null after the wait, as a destroyed Unity object
        // does.
        if (EAI != null)
        {
            DamageCalculator calculator = new DamageCalculator(damage, EAI, self.gameObject);
            calculator.CalculateAndGiveDamage();
        }
    }
}
