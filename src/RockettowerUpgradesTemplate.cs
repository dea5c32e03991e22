/*
 * Holds one instance of each rocket tower upgrade in a ScriptableObject asset, plus a list of
 * them. OnEnable creates all nine upgrade objects when damage is null. It then builds the list
 * only when the list is null, so an asset with saved data keeps its objects and order.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockettowerUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public RTUp_Damage damage;
    public RTUp_Range range;
    public RTUp_StunChance stunChance;
    public RTUp_StunVulnerability stunVulnerability;
    public RTUp_PirateDeal pirateDeal;
    public RTUp_HellfireMissileStorm hellfireMissileStorm;
    public RTUp_JudgementDay judgementDay;
    public RTUp_PlasmaAgony plasmaAgony;
    public RTUp_PlasmaExplosion plasmaExplosion;

    void OnEnable()
    {
        // Only damage is tested, so if damage is set, a null among the other eight fields stays
        // null.
        if(damage == null)
        {
            damage = new RTUp_Damage();
            range = new RTUp_Range();
            stunChance = new RTUp_StunChance();
            stunVulnerability = new RTUp_StunVulnerability();
            pirateDeal = new RTUp_PirateDeal();
            hellfireMissileStorm = new RTUp_HellfireMissileStorm();
            judgementDay = new RTUp_JudgementDay();
            plasmaAgony = new RTUp_PlasmaAgony();
            plasmaExplosion = new RTUp_PlasmaExplosion();
        }

        // The list holds the same objects as the fields, in this order. An empty but non-null list
        // is not refilled.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(damage);
            upgrades.Add(range);
            upgrades.Add(stunChance);
            upgrades.Add(stunVulnerability);
            upgrades.Add(pirateDeal);
            upgrades.Add(hellfireMissileStorm);
            upgrades.Add(judgementDay);
            upgrades.Add(plasmaAgony);
            upgrades.Add(plasmaExplosion);
        }
    }
}
