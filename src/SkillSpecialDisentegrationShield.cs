/*
 * Raises the hero's armor and void resistance for a while and burns nearby enemies each second.
 * Trigger, when ready, sets the burn damage from the hero's effective damage, starts the cooldown
 * and runs ToggleDamage. ToggleDamage plays the particles, adds DamageReduction to both stats,
 * waits duration and takes it back. While DamageDealing is set, Update hits every EnemyAI inside
 * the shield's sphere.
 */
using System.Collections;
using UnityEngine;

public class SkillSpecialDisentegrationShield : SkillSpecialSkillBase
{
    [SerializeField] private ParticleSystem ShieldParticle;

    [SerializeField] private float DamagePercentage = 0.5f;

    [SerializeField] private int DamageReduction = 70;

    private Damage DisintegrationDamage = new Damage();

    private float DamageTimer = 0;

    private bool DamageDealing = false; // For optimization purposes, only want to deal damage when skill is active

    public override void Trigger()
    {
        if (isReady)
        {
            Damage tempDamage = self.effectiveDamage;
            // The cast truncates: with 0.5 and a damageLow of 15, the burn gets 7.
            DisintegrationDamage.damageLow = (int) (tempDamage.damageLow * DamagePercentage);
            DisintegrationDamage.damageHigh = (int) (tempDamage.damageHigh * DamagePercentage);

            base.Trigger();
            StartCoroutine(CoolDown());
            StartCoroutine(ToggleDamage());
        }
    }

    private void OnDisable()
    {
        if (self != null && DamageDealing)
        {
            // Removes only the shield bonus while the shield is active.
            self.stats.armor -= DamageReduction;
            self.stats.voidResistance -= DamageReduction;
        }
        DamageDealing = false;

    }

    void Update()
    {
        if (DamageDealing)
        {
            // The timer follows the game time scale, so a scale of 2 burns twice per real second.
            DamageTimer += Time.deltaTime * TimeManager.instance.m_gameTimeScale;
            if (DamageTimer >= 1.0f)
            {
                // Subtracting keeps the leftover fraction, and the timer is not cleared between
                // activations.
                DamageTimer -= 1.0f;
                Collider[] detectedColliders = Physics.OverlapSphere(this.transform.position,
                    this.GetComponent<SphereCollider>().radius * this.transform.lossyScale.x);
                if (detectedColliders == null)
                {
                    return;
                }

                for (int i = 0; i < detectedColliders.Length; i++)
                {
                    EnemyAI enemy = detectedColliders[i].GetComponent<EnemyAI>();
                    if (enemy != null)
                    {
                        DamageCalculator calculator = new DamageCalculator(DisintegrationDamage, enemy, gameObject);
                        Debug.Log(gameObject.GetComponent<SphereCollider>().radius);
                        calculator.CalculateAndGiveDamage();
                    }
                }
            }
        }

    }


    IEnumerator ToggleDamage()
    {
        ShieldParticle.Play();
        DamageDealing = true;

        self.stats.voidResistance += DamageReduction;
        self.stats.armor += DamageReduction;

        yield return new WaitForSecondsTimeManager(duration);

        self.stats.voidResistance -= DamageReduction;
        self.stats.armor -= DamageReduction;

        ShieldParticle.Stop();
        DamageDealing = false;
        yield return null;
    }
}
