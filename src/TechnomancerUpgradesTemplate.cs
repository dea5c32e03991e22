/*
 * Holds one instance of each technomancer upgrade in a ScriptableObject asset, plus a list of
 * them. OnEnable creates all ten upgrade objects when damage is null. It then builds the list only
 * when the list is null, so saved assets keep their existing objects and list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnomancerUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public TMUp_Damage damage;
    public TMUp_Range range;
    public TMUp_AttackSpeed attackSpeed;
    public TMUp_SlowChance slowChance;
    public TMUp_SlowTimeIncrease slowTimeIncrease;
    public TMUp_ArmorDegeneration armorDegeneration;
    public TMUp_VoidStormRange voidStormRange;
    public TMUp_VoidBeamDamage voidBeamDamage;
    public TMUp_CoreCremation coreCremation;
    public TMUp_DeepIgnition deepIgnition;

    void OnEnable()
    {
        // Only damage is tested, so if damage is set, a null among the other nine fields is left
        // null.
        if(damage == null)
        {
            damage = new TMUp_Damage();
            range = new TMUp_Range();
            attackSpeed = new TMUp_AttackSpeed();
            slowChance = new TMUp_SlowChance();
            slowTimeIncrease = new TMUp_SlowTimeIncrease();
            armorDegeneration = new TMUp_ArmorDegeneration();
            voidStormRange = new TMUp_VoidStormRange();
            voidBeamDamage = new TMUp_VoidBeamDamage();
            coreCremation = new TMUp_CoreCremation();
            deepIgnition = new TMUp_DeepIgnition();
        }

        // The list is built once, in this order, from the same objects as the fields. An empty but
        // non-null list is left empty.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(damage);
            upgrades.Add(range);
            upgrades.Add(attackSpeed);
            upgrades.Add(slowChance);
            upgrades.Add(slowTimeIncrease);
            upgrades.Add(armorDegeneration);
            upgrades.Add(voidStormRange);
            upgrades.Add(voidBeamDamage);
            upgrades.Add(coreCremation);
            upgrades.Add(deepIgnition);
        }
    }
}
