/*
 * Holds one instance of each laser upgrade in a ScriptableObject asset, plus a list of them.
 * OnEnable creates the seven upgrade objects when damage is null. It then builds the list only
 * when the list is null, so assets that already hold data are left as they are.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaserUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public LAUp_damage damage;
    public LAUp_EffectArea effectArea;
    public LAUp_ImprovedEmitters improvedEmitters;
    public LAUp_ImprovedCoolingSystem improvedCoolingSystem;
    public LAUp_OverCharge overCharge;
    public LAUp_Overpowered overPowered;
    public LAUp_DevestatorTargettingSystem devestatorTargettingSystem;

    void OnEnable()
    {
        // Only damage is tested, so if damage is set, the other six fields are not recreated.
        if(damage == null)
        {
            damage = new LAUp_damage();
            effectArea = new LAUp_EffectArea();
            improvedEmitters = new LAUp_ImprovedEmitters();
            improvedCoolingSystem = new LAUp_ImprovedCoolingSystem();
            overCharge = new LAUp_OverCharge();
            overPowered = new LAUp_Overpowered();
            devestatorTargettingSystem = new LAUp_DevestatorTargettingSystem();
        }

        // An empty but non-null list is not refilled, and the order here is the list order.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(damage);
            upgrades.Add(effectArea);
            upgrades.Add(improvedEmitters);
            upgrades.Add(improvedCoolingSystem);
            upgrades.Add(overCharge);
            upgrades.Add(overPowered);
            upgrades.Add(devestatorTargettingSystem);
        }
    }
}
