/*
 * Places a bomb item on the level path and, after a delay, kills the enemies inside a blast radius
 * and grants bonus energy for them. The constructor wires a path listener whose callbacks either
 * place the bomb or cancel the item. OnStart caches the upgrade-based settings if that has not
 * happened yet, then starts listening. On placement, OnExecute consumes the item and a pooled
 * placement object is spawned with the impact delay and a callback. That callback runs the overlap
 * query, kills each enemy found and adds scaled bounty energy.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class BigBombBehaviour : ItemBehaviour
{
    private readonly LevelPathEventListener levelPathEventListener;
    private readonly LayerMask enemyLayerMask = LayerMask.GetMask("enemy");
    
    /// <summary>
    /// OverlapSphereNonAlloc fills at most the array length, so one blast hits at most 64
    /// colliders; any others in range are ignored.
    /// </summary>
    private readonly Collider[] enemyColliders = new Collider[64];
    private GameObject placementGameObject;

    private readonly ItemSettings.BigBombSettings bigBombSettings;

    private float explosionRadius;
    private float resourceBoostPerKillModifier;

    private bool settingsCached;
    
    public BigBombBehaviour(ItemSettings.BigBombSettings bigBombSettings) : base(bigBombSettings.ItemId)
    {
        this.bigBombSettings = bigBombSettings;

        this.levelPathEventListener = new LevelPathEventListener(
            this.PlaceBigBombAtPosition,
            this.Cancel);

        // Settings are cached here only if the profile is already loaded; otherwise OnStart caches
        // them before first use.
        if (GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded && !this.settingsCached){
            this.CacheSettings();
        }
    }

    protected override void OnStart()
    {
        if (!this.settingsCached){
            this.CacheSettings();
        }

        this.levelPathEventListener.StartListening();
    }

    private void CacheSettings(){
        PlayerProfileData.UniqueGameData.Upgrades upgrades = GameGlobals.PlayerProfile.uniqueGameData.upgrades;
            
        ItemSettings.BigBombSettings.Tier radiusTierSettings =
            this.bigBombSettings.GetTierSetting(upgrades.GetTierForUpgrade(PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_BigBombRadius));
            
        ItemSettings.BigBombSettings.Tier resourceBoostTierSettings =
            this.bigBombSettings.GetTierSetting(upgrades.GetTierForUpgrade(PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_BigBombResourceBoost));
            
        float explosionRadiusBoost = System.Convert.ToSingle(radiusTierSettings.AdditionalExplosionRadiusPercentage);
        // Example: a base radius of 10 with a 25% tier boost gives 10 * (1 + 25 / 100) = 12.5.
        this.explosionRadius = this.bigBombSettings.ExplosionRadius * (1 + (explosionRadiusBoost / 100));
           
        float resourceBoostPercentagePerKill = System.Convert.ToSingle(resourceBoostTierSettings.ResourceBoostPercentagePerKill);
        // Example: a tier value of 50 gives a 0.5 multiplier on the summed bounties.
        this.resourceBoostPerKillModifier = resourceBoostPercentagePerKill / 100.0f;

        this.settingsCached = true;
    }

    private void PlaceBigBombAtPosition(Vector3 placementPosition)
    {        
        this.OnExecute();
        this.placementGameObject = PoolingManager.spawn(
            this.bigBombSettings.PlacementPrefab,
            placementPosition,
            new Quaternion());

        this.placementGameObject.GetComponent<BigBombPlacement>()
            .Initialize(this.bigBombSettings.ImpactDelay, this.KillEnemiesAtImpactPosition);
    }

    private void KillEnemiesAtImpactPosition(Vector3 impactPosition)
    {
        int enemyCountInBlastRadius = Physics.OverlapSphereNonAlloc(
            impactPosition,
            this.explosionRadius,
            this.enemyColliders,
            this.enemyLayerMask);

        if (enemyCountInBlastRadius == 0)
            return;

        Dictionary<EnemyType, EnemyTemplate> enemyTemplates = TemplateHolder.instance.enemyTemplateDict;
        int killCreditsBonus = 0;
        for (int i = 0; i < enemyCountInBlastRadius; i++)
        {
            EnemyAI enemyAI = this.enemyColliders[i].GetComponent<EnemyAI>();
            if (enemyAI == null)
                continue;
            
            // The hit deals damage equal to the enemy's current life, so it is meant to kill
            // outright.
            enemyAI.TakeHitAndCheckIfKilled(enemyAI.GetLife(), null);
            // The bounty is added whatever TakeHitAndCheckIfKilled returns.
            killCreditsBonus += enemyTemplates[enemyAI.type].energyBountyWorth;
        }

        // Example: bounties of 30 and 20 with a 0.5 modifier add RoundToInt(50 * 0.5) = 25 energy.
        GameGlobals.levelSession.GameController.energy +=
            Mathf.RoundToInt(killCreditsBonus * this.resourceBoostPerKillModifier);

        GameGlobals.levelSession.GameController.UpdateEnergyText();
    }
}
