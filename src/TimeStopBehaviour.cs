/*
 * Item that freezes enemies and pauses waves for a set duration, then may slow enemies for a
 * further period before restoring full speed. The durations and slow factor come from upgrade
 * tiers and are cached once. OnStart stops any running effect and starts a new coroutine on the
 * global MonoBehaviour. It then executes the item immediately, so the item is consumed before the
 * effect finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class TimeStopBehaviour : ItemBehaviour
{
     private Coroutine currentRunTimeStopCoroutine;
     private readonly ItemSettings.TimeStopSettings timeStopSettings;
     private Waves wavesInstance;
     private float mainEffectDuration;
     private float postEffectDuration;
     private float postEffectMovementReductionModifier;
     private bool shouldApplyPostEffect;

     private bool settingsCached;

     public TimeStopBehaviour(ItemSettings.TimeStopSettings timeStopSettings) : base(timeStopSettings.ItemId)
     {
          this.timeStopSettings = timeStopSettings;

          if (GameGlobals.PlayerProfile.IsPlayerProfileDataLoaded && !this.settingsCached){
               this.CacheSettings();
          }
     }

     protected override void OnStart()
     {
          if (!this.settingsCached){
               this.CacheSettings();
          }

          // Stopping the earlier run keeps its later steps from resuming waves or speeds while the
          // new run is active.
          if (this.currentRunTimeStopCoroutine != null)
          {
               GameGlobals.GlobalMonoBehaviour.StopCoroutine(this.currentRunTimeStopCoroutine);
          }

          this.currentRunTimeStopCoroutine = GameGlobals.GlobalMonoBehaviour.StartCoroutine(this.ExecuteTimeStop());
          this.OnExecute();
     }

     private void CacheSettings(){
          // The waves instance is captured when settings are cached, and later runs use that
          // reference.
          this.wavesInstance = Waves.instance;
            
          PlayerProfileData.UniqueGameData.Upgrades upgrades = GameGlobals.PlayerProfile.uniqueGameData.upgrades;
            
          ItemSettings.TimeStopSettings.Tier durationTierSettings =
               this.timeStopSettings.GetTierSetting(upgrades.GetTierForUpgrade(PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_TimeStormDuration));
            
          ItemSettings.TimeStopSettings.Tier slowTierSettings =
               this.timeStopSettings.GetTierSetting(upgrades.GetTierForUpgrade(PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_TimeStormSlow));
            
          this.mainEffectDuration = durationTierSettings.MainEffectDuration;
          this.postEffectDuration = slowTierSettings.PostEffectDuration;
          
          uint postEffectMovementReductionPercentage = slowTierSettings.PostEffectMovementReductionPercentage;
          float effectReductionPercentage = Convert.ToSingle(postEffectMovementReductionPercentage);
          // Example: a 30% reduction gives a speed multiplier of 0.7.
          this.postEffectMovementReductionModifier = 1 - (effectReductionPercentage / 100);

          // The post effect is skipped when its duration is within 0.01 of zero.
          this.shouldApplyPostEffect = !(Math.Abs(this.postEffectDuration) < 0.01f);

          this.settingsCached = true;
     }

     private IEnumerator ExecuteTimeStop()
     {
          HashSet<EnemyAI> aliveEnemies = this.wavesInstance.currentAliveEnemies;
          
          this.wavesInstance.Pause(true);
          // Speed 0 freezes movement for enemies alive now.
          SetEnemySpeed(aliveEnemies, 0);

          yield return new WaitForSecondsTimeManager(this.mainEffectDuration);
          
          this.wavesInstance.Pause(false);

          if (!this.shouldApplyPostEffect)
          {
               // With no post effect, full speed is restored right after the freeze.
               SetEnemySpeed(aliveEnemies, 1);
               yield break;
          }
          
          SetEnemySpeed(aliveEnemies, this.postEffectMovementReductionModifier);
          
          yield return new WaitForSecondsTimeManager(this.postEffectDuration);
          SetEnemySpeed(aliveEnemies, 1);
     }

     private static void SetEnemySpeed(HashSet<EnemyAI> aliveEnemies, float speedPercentage)
     {
          foreach (EnemyAI enemyAi in aliveEnemies)
          {
               // Null and inactive enemies are skipped so destroyed or pooled enemies are not
               // touched.
               if (enemyAi == null || !enemyAi.gameObject.activeInHierarchy)
                    continue;
            
               // The multiplier is set on EnemyAI and also on EnemyMove when that component
               // exists.
               enemyAi.speedMod = speedPercentage;
               EnemyMove enemyMove = enemyAi.GetComponent<EnemyMove>();
               if (enemyMove != null){
                    enemyMove.speedMod = speedPercentage;
               }
          }
     }
}
