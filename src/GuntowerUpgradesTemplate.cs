/*
 * Holds one instance of each gun tower upgrade in a ScriptableObject asset, plus a list of them.
 * OnEnable creates all ten upgrade objects when damage is null. It then builds the list only when
 * the list is null, so saved assets keep their existing objects and list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuntowerUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public GTUp_Damage damage;
    public GTUp_Range range;
    public GTUp_PirateDeal pirateDeal;
    public GTUp_CritChance critChance;
    public GTUp_CritDamage critDamage;
    public GTUp_AttackSpeed attSpeed;
    public GTUp_MoreMassacre moreMassacre;
    public GTUp_MassacreMadness massacreMadness;
    public GTUp_ImprovedPowerCoils improvedPowerCoils;
    public GTUp_GaussTermination gaussTermination;

    void OnEnable()
    {
        // Only damage is tested, so if damage is set, a null among the other nine fields is left
        // null.
        if(damage == null)
        {
            damage = new GTUp_Damage();
            range = new GTUp_Range();
            pirateDeal = new GTUp_PirateDeal();
            critChance = new GTUp_CritChance();
            critDamage = new GTUp_CritDamage();
            attSpeed = new GTUp_AttackSpeed();
            moreMassacre = new GTUp_MoreMassacre();
            massacreMadness = new GTUp_MassacreMadness();
            improvedPowerCoils = new GTUp_ImprovedPowerCoils();
            gaussTermination = new GTUp_GaussTermination();
        }

        // The list is built once, in this order, from the same objects as the fields. An empty but
        // non-null list is left empty.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(damage);
            upgrades.Add(range);
            upgrades.Add(pirateDeal);
            upgrades.Add(critChance);
            upgrades.Add(critDamage);
            upgrades.Add(attSpeed);
            upgrades.Add(moreMassacre);
            upgrades.Add(massacreMadness);
            upgrades.Add(improvedPowerCoils);
            upgrades.Add(gaussTermination);
        }
    }
}
