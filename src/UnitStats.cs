using System;
using UnityEngine;

/// <summary>
/// Plain serializable data, so the values can be set in the inspector. Level scaling is applied
/// through the two helper methods.
/// </summary>
[Serializable]
public class UnitStats 
{
    public int maxHealth;
    public int voidResistance;
    public int armor;
    public float moveSpeed;
    public float attackFrequency;
    public Damage damage;
    public bool isRanged;
    public float range;
    public float projectileSpeed;
    public bool canRegen;
    public float regenTime;
    public bool isFlying;
    public Alliance alliance;
    public float healRange;
    public int healAmount;
    
    public UnitStats()
    {
        // Gives damage an instance from the start so a fresh stats object never holds a null
        // Damage.
        damage = new Damage();
    }

    /// <summary>
    /// Bad Usage: Call only once per building prefab
    /// </summary>
    public int GetDamageStats(int damage, CardLevelTransfer CLT, int level)
    {
        //We start at 1 because level 1 has already been instatiated
        for (int i = 1; i < level; i++)
            damage = Mathf.RoundToInt(damage * CLT.DamageMultiplier);
        return damage;
    }

    /// <summary>
    /// Compounds the per-level multiplier, rounding after every step. With health 100, a multiplier
    /// of 1.1 and level 3, it goes 100 to 110 to 121. A level of 1 or below returns the input
    /// unchanged.
    /// </summary>
    public int GetHealthStats(int health, CardLevelTransfer CLT, int level)
    {
        //We start at 1 because level 1 has already been instatiated
        for (int i = 1; i < level; i++)
            health = Mathf.RoundToInt(health * CLT.HealthMultiplier);
        return health;
    }
}
