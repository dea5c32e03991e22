/*
 * Holds one instance of each barracks upgrade in a ScriptableObject asset, plus a list of them.
 * OnEnable creates the ten upgrade objects only when the first field is null. It then builds the
 * list only when the list is null, so both steps run on a fresh asset and are skipped once data
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarracksUpgradesTemplate : ScriptableObject
{
    public List<UpgradeBase> upgrades;
    public BKUp_Life life;
    public BKUp_DeploymentRange deploymentRange;
    public BKUp_QuickRespawn quickRespawn;
    public BKUp_RegenerationPacks regenerationPacks;
    public BKUp_QuickInjection quickInjection;
    public BKUp_AttackSpeed attackSpeed;
    public BKUp_AutomaticScavanger automaticScavanger;
    public BKUp_ExplosiveDesign explosiveDesign;
    public BKUp_StrongerBrew strongerBrew;
    public BKUp_MolotovMadness molotovMadness;

    void OnEnable()
    {
        // Only life is tested, so if life is set but another field is null, that field stays null.
        if (life == null)
        {
            life = new BKUp_Life();
            deploymentRange = new BKUp_DeploymentRange();
            quickRespawn = new BKUp_QuickRespawn();
            regenerationPacks = new BKUp_RegenerationPacks();
            quickInjection = new BKUp_QuickInjection();
            attackSpeed = new BKUp_AttackSpeed();
            automaticScavanger = new BKUp_AutomaticScavanger();
            explosiveDesign = new BKUp_ExplosiveDesign();
            strongerBrew = new BKUp_StrongerBrew();
            molotovMadness = new BKUp_MolotovMadness();
        }

        // An empty but non-null list is left as it is and not refilled. The order of the Add calls
        // below is the list order, and the list holds the same objects as the fields.
        if(upgrades == null)
        {
            upgrades = new List<UpgradeBase>();
            upgrades.Add(life);
            upgrades.Add(deploymentRange);
            upgrades.Add(quickRespawn);
            upgrades.Add(regenerationPacks);
            upgrades.Add(quickInjection);
            upgrades.Add(attackSpeed);
            upgrades.Add(automaticScavanger);
            upgrades.Add(explosiveDesign);
            upgrades.Add(strongerBrew);
            upgrades.Add(molotovMadness);
        }
    }
}
