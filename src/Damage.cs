/*
 * Holds one attack's damage values: a direct range with crit chance and bonus, an area range with
 * radius, an alliance and a void flag. Copies are made field by field, so a copy can be scaled
 * without touching the original.
 */
using JetBrains.Annotations;
using UnityEngine;

[System.Serializable]
public class Damage {
    public int damageLow;
    public int damageHigh;

    public float critChance;
    public int critDamage;

    public int damageAOELow;
    public int damageAOEHigh;
    public float AOERadius;

    //Help with Multiplayer (replaces integers for enums)
    public Alliance alliance;

    //Void Resistance and Void damage help
    public bool isVoid;

    /// <summary>
    /// Sets only the direct range and the alliance; crit, area and void values keep what they had.
    /// </summary>
    public void SetNormalDamage(int damageLowIn, int damageHighIn, Alliance allianceIn) {
        damageLow = damageLowIn;
        damageHigh = damageHighIn;
        alliance = allianceIn;
    }

    /// <summary>
    /// Sets the area range and the alliance; AOERadius and the direct range are left as they were.
    /// </summary>
    public void SetAOEDamage(int damageAOELowIn, int damageAOEHighIn, Alliance allianceIn) {
        damageAOELow = damageAOELowIn;
        damageAOEHigh = damageAOEHighIn;
        alliance = allianceIn;
    }
    
    [NotNull]
    public static Damage CreateCopyOfDamage([NotNull] Damage damage) {
        return new Damage {
            alliance = damage.alliance,
            AOERadius = damage.AOERadius,
            critChance = damage.critChance,
            critDamage = damage.critDamage,
            damageAOEHigh = damage.damageAOEHigh,
            damageAOELow = damage.damageAOELow,
            damageHigh = damage.damageHigh,
            damageLow = damage.damageLow,
            isVoid = damage.isVoid
        };
    }

    /// <summary>
    /// Raises all four range bounds by a percentage of themselves, each rounded on its own; crit,
    /// radius and void stay unchanged. Example: damageLow 20 at 10 becomes 22.
    /// </summary>
    public void IncreaseDamageByPercentage(float percentage) {
        damageLow += Mathf.RoundToInt((((float)damageLow / 100) * percentage));
        damageHigh += Mathf.RoundToInt((((float)damageHigh / 100) * percentage));
        
        damageAOELow += Mathf.RoundToInt((((float)damageAOELow / 100) * percentage));
        damageAOEHigh += Mathf.RoundToInt((((float)damageAOEHigh / 100) * percentage));
    }
}
