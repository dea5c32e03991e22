/*
 * Melee skill that starts the base cooldown, then deals a multiplied hit to the hero's melee
 * target through DamageCalculator. SetReady copies the hero's effective damage values times
 * damagemultiplier, so later changes to the hero's damage apply only after SetReady runs again.
 * UpgradeToFieryCleaver swaps in the given Damage object, and a later SetReady writes its
 * multiplied values into that same object.
 */
using UnityEngine;

public class SkillCleaver : SkillBase
{
    private Damage damage = new Damage();

    [SerializeField]
    private int damagemultiplier = 3;

    public override void SetReady(HeroBase _self)
    {
        base.SetReady(_self);

        damage.damageLow = _self.effectiveDamage.damageLow * damagemultiplier;
        damage.damageHigh = _self.effectiveDamage.damageHigh * damagemultiplier;
        damage.damageAOEHigh = _self.effectiveDamage.damageAOEHigh * damagemultiplier;
        damage.damageAOELow = _self.effectiveDamage.damageAOELow * damagemultiplier;


    }

    public void UpgradeToFieryCleaver(Damage fieryCleaverDamage)
    {
        damage = fieryCleaverDamage;
    }

    public override void Trigger()
    {
        // When self is set, the cooldown starts even if no melee target is found and no damage is
        // dealt.
        base.Trigger();

        if (self == null || !self.CheckForMeleeTargets())
            return;

        DamageCalculator dC = new DamageCalculator(damage, self.meleeTarget, self.gameObject);

        dC.CalculateAndGiveDamage();
    }

    public override bool CheckIfReady()
    {
        // The skill is ready only when something on the enemy layer is within 2 units.
        Collider[] hit = Physics.OverlapSphere(transform.position, 2, GlobalConstants.enemyLayerMask);
        return hit != null && hit.Length != 0 && base.CheckIfReady();
    }
}
