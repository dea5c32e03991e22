/*
 * Applies one Damage to units. CalculateAndGiveDamage first hits the optional main target with a
 * rolled, possibly critical amount. Then, when damageAOEHigh is positive, it rolls separately for
 * each collider carrying a UnitBase within AOERadius of the hit point, searched in an
 * alliance-based layer. Each amount is cut by armor or void resistance, raised by the unit's
 * vulnerability, and passed to TakeHitAndCheckIfKilled, credited to the attacker's HeroBase when
 * it has one.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public struct DamageCalculator {
    [CanBeNull]
    private readonly UnitBase mainTarget;
    [CanBeNull]
    private readonly GameObject attacker;
    private readonly Vector3 hitPoint;
    [NotNull]
    private readonly Damage damage;
    private readonly bool attackerIsHero;

    public DamageCalculator([NotNull] Damage damage,
        [NotNull] UnitBase target, [CanBeNull] GameObject attacker = null) {
        this.damage = damage;
        this.attacker = attacker;
        mainTarget = target;
        // With this constructor the area centres on the target's current position.
        hitPoint = target.transform.position;

        // Resolved once here; GiveDamageToTarget looks the HeroBase up again when crediting.
        attackerIsHero = attacker != null ? attacker.GetComponent<HeroBase>() != null : false;
    }
    
    public DamageCalculator([NotNull] Damage damage,
        [NotNull] UnitBase target, Vector3 AOEpoint, [CanBeNull] GameObject attacker = null) {
        this.damage = damage;
        this.attacker = attacker;
        mainTarget = target;
        hitPoint = AOEpoint;

        attackerIsHero = attacker != null ? attacker.GetComponent<HeroBase>() != null : false;
    }
    
    /// <summary>
    /// Without a main target, only the area part can deal damage.
    /// </summary>
    public DamageCalculator([NotNull] Damage damage, Vector3 hitPoint, [CanBeNull] GameObject attacker = null) {
        this.damage = damage;
        this.attacker = attacker;
        mainTarget = null;
        this.hitPoint = hitPoint;

        attackerIsHero = attacker != null ? attacker.GetComponent<HeroBase>() != null : false;
    }

    public void CalculateAndGiveDamage() {
        CalculateSingle();
        CheckForAOE();
    }

    private void CalculateSingle() {
        if (mainTarget != null) {
            GiveDamageToTarget(mainTarget, CalculateDamageWithCrit());
        }
    }

    private int CalculateDamageWithCrit() {
        // Integer Random.Range excludes its upper bound, so rolls fall from damageLow to
        // damageHigh minus one.
        int tempDamage = UnityEngine.Random.Range(damage.damageLow, damage.damageHigh);
        
        // The roll is 0 to 99, so critChance 25 crits on 25 of the 100 values.
        if (damage.critChance > 0 && damage.critChance > UnityEngine.Random.Range(0, 100)) {
            tempDamage += damage.critDamage;
        }

        return tempDamage;
    }

    private void CheckForAOE() {
        if (damage.damageAOEHigh > 0) {
            CalculateAOE();
        }
    }

    public void CalculateAOE() {
        int layer = GlobalFunctions.Units.UnitFunctions.GetAllianceLayer(this.damage.alliance);
        
        Collider[] hitColliders = Physics.OverlapSphere(hitPoint, damage.AOERadius, layer);
        if (hitColliders == null) {
            return;
        }
        
        // The main target is not skipped here, so it can take both the direct and the area hit.
        for (int index = 0, arrayLength = hitColliders.Length; index < arrayLength; index++) {
            var unit = hitColliders[index].GetComponent<UnitBase>();
            if (unit == null) {
                continue;
            }
            GiveDamageToTarget(unit, CalculateAOEDamage());
        }
    }

    private int CalculateAOEDamage() {
        return UnityEngine.Random.Range(damage.damageAOELow, damage.damageAOEHigh);
    }

    private void GiveDamageToTarget([NotNull] UnitBase target, int damageAmount) {
        // Order matters: the reduction applies first, then vulnerability acts on the reduced
        // value. Example: 50 with armor 30 becomes 35, and with vulnerability 20 becomes 42.
        int damageWithReductions = SubtractArmorOrVoid(target, damageAmount);
        damageWithReductions = AddVunerabilityDamage(damageWithReductions, target);
        
        if (attackerIsHero) {
            target.TakeHitAndCheckIfKilled(damageWithReductions, attacker.GetComponent<HeroBase>());
        } else {
            target.TakeHitAndCheckIfKilled(damageWithReductions, null);
        }
    }

    private int SubtractArmorOrVoid([NotNull] UnitBase target, int damageAmount) {
        if (!damage.isVoid) {
            return SubtractArmorFromDamage(damageAmount, target.stats.armor);
        }

        return SubtractVoidResistanceFromDamage(damageAmount, target.stats.voidResistance);
    }

    private int SubtractArmorFromDamage(int damageAmount, int armor) {
        // Armor works as a percent: Math.Round(armor / 100.0 * damage) is removed, so armor 100
        // leaves zero and armor above 100 gives a negative result.
        var percentArmorIn = (int) Math.Round(armor / 100.0 * damageAmount);
        return damageAmount - percentArmorIn;
    }
    
    private int SubtractVoidResistanceFromDamage(int damageAmount, int voidResistance) {
        var percentVoidResistanceIn = (int) Math.Round(voidResistance / 100.0 * damageAmount);
        return damageAmount - percentVoidResistanceIn;
    }

    private int AddVunerabilityDamage(int damageAmount, UnitBase target) {
        float unitVulnerability = target.vulnerabilityAmount;
        return Mathf.RoundToInt(damageAmount + (damageAmount / 100f * unitVulnerability));
    }
}
