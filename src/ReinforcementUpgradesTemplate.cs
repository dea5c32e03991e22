/*
 * Holds one instance of each reinforcement upgrade in a ScriptableObject asset, plus a list of
 * them. OnEnable creates the seven objects when life is null, then builds the list only when the
 * list is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReinforcementUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public REUp_Life life;
    public REUp_FastRecall fastRecall;
    public REUp_ThirdUnit thirdUnit;
    public REUp_Damage damage;
    public REUp_Armor armor;
    public REUp_ExtendedTime extentedTime;
    public REUp_FourthUnit fourthUnit;

    void OnEnable()
    {
        // Only life is tested, so if life is set, the other fields are not recreated.
        if (life == null)
        {
            life = new REUp_Life();
            fastRecall = new REUp_FastRecall();
            thirdUnit = new REUp_ThirdUnit();
            damage = new REUp_Damage();
            armor = new REUp_Armor();
            extentedTime = new REUp_ExtendedTime();
            fourthUnit = new REUp_FourthUnit();
        }

        // An empty but non-null list is not refilled, and the order here is the list order.
        if (upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(life);
            upgrades.Add(fastRecall);
            upgrades.Add(thirdUnit);
            upgrades.Add(damage);
            upgrades.Add(armor);
            upgrades.Add(extentedTime);
            upgrades.Add(fourthUnit);
        }
    }
}
