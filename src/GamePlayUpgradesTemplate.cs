/*
 * Holds one instance of each gameplay upgrade in a ScriptableObject asset, plus a list of them.
 * OnEnable creates all seven upgrade objects when energyHoarders is null. It then fills the list
 * only when the list is null, so an asset with saved data keeps its objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;         
    public GPUp_EnergyHoarders energyHoarders;        
    public GPUp_EnergyThieves energyThieves;
    public GPUp_BountyHunters bountyHunters;
    public GPUp_TimeStormDuration timeStormDuration;
    public GPUp_TimeStormForce timeStormForce;
    public GPUp_MegaBombCooldown megaBombCooldown;
    public GPUp_MegaBombEnergyChain megaBombEnergyChain;

    void OnEnable()
    {
        // Only energyHoarders is tested, so if it is set, the other six fields are not recreated
        // even when null.
        if(energyHoarders == null)
        {
            energyHoarders = new GPUp_EnergyHoarders();
            energyThieves = new GPUp_EnergyThieves();
            bountyHunters = new GPUp_BountyHunters();
            timeStormDuration = new GPUp_TimeStormDuration();
            timeStormForce = new GPUp_TimeStormForce();
            megaBombCooldown = new GPUp_MegaBombCooldown();
            megaBombEnergyChain = new GPUp_MegaBombEnergyChain();
        }

        // The list gets the same objects as the fields, in this order. An empty but non-null list
        // is not refilled.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(energyHoarders);
            upgrades.Add(energyThieves);
            upgrades.Add(bountyHunters);
            upgrades.Add(timeStormDuration);
            upgrades.Add(timeStormForce);
            upgrades.Add(megaBombCooldown);
            upgrades.Add((megaBombEnergyChain));
        }
    }
}
