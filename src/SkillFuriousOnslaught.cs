using UnityEngine;

/// <summary>
///     This skill heals the hero on attack with 2% of their health
/// </summary>
public class SkillFuriousOnslaught : SkillBase
{
    /// <summary>
    /// Keeps the callback from being added twice when SetReady is called again.
    /// </summary>
    private bool registeredToAttackMeleeCallback;

    public override void SetReady(HeroBase _self)
    {
        base.SetReady(_self);
        if (!registeredToAttackMeleeCallback) {
            _self.attackMeleeCallback += AttackMeleeCallback;
            registeredToAttackMeleeCallback = true;
        }
    }

    private void OnDisable()
    {
        if (self != null && registeredToAttackMeleeCallback) {
            self.attackMeleeCallback -= AttackMeleeCallback;
        }

        // Cleared even without a hero, so the next SetReady registers again.
        registeredToAttackMeleeCallback = false;
    }

    public void AttackMeleeCallback()
    {
        var maxHealth = self.effectiveMaxHealth;
        // Integer division happens first when maxHealth is an int, so 149 heals 2 and anything
        // under 100 heals 0.
        var heal = Mathf.RoundToInt(maxHealth / 100 * 2); //2% heal
        var currentHealth = self.GetLife();
        var preHeal = currentHealth + heal;
        var setCurrentHealth = currentHealth;

        // Health that is at or above max gains nothing.
        if (currentHealth < maxHealth) {
            if (preHeal > maxHealth) {
                setCurrentHealth = maxHealth;
            }
            else {
                setCurrentHealth = preHeal;
            }
        }

        // SetLife adds to life, so only the gain is passed.
        self.SetLife(setCurrentHealth - currentHealth);
    }
}
