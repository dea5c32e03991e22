/*
 * Manages a barracks squad of exactly three pooled soldier units. It spawns them at the spawn
 * point, sends each to its own soldier point, scales their damage and health from the saved tower
 * level, and respawns them after death. SetReady must come first, because the other methods read
 * the barracks field or the three soldier fields. Deaths arrive through MinionIsDead, which either
 * respawns the unit at once by using a ready droid or starts a timed cooldown tracked per unit, so
 * DestroyBarracksUnit can cancel it. Upgrade calls apply the same change to all three soldiers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public class BarracksUnitManager : MonoBehaviour {
    public GameObject barracksUnitSpawnpoint;
    public List<GameObject> barracksUnitPrefab;
    public GameObject lvl4AUnitPrefab;
    public GameObject lvl4BUnitPrefab;

    public GameObject objectSoldierPoint1;
    public GameObject objectSoldierPoint2;
    public GameObject objectSoldierPoint3;

    public BarrackUnit objectSoldier1;
    public BarrackUnit objectSoldier2;
    public BarrackUnit objectSoldier3;

    public GameObject droidRespawnVFX;

	Barracks barracks;

    int dmgLow;
    int dmgHigh;

    int dmgLowAOE;
    int dmgHighAOE;
    int health;
	int modifierHealth;
	int modifierRegen;
    int modifierArmor;

    /// <summary>
    /// Holds each unit's pending respawn coroutine. An entry exists only while that unit waits out
    /// its cooldown, and DestroyBarracksUnit uses it to cancel the wait before the unit is
    /// despawned.
    /// </summary>
    private readonly Dictionary<BarrackUnit, Coroutine> soldierRespawnCoolDownCoroutines = new Dictionary<BarrackUnit, Coroutine>(3);

    /// <summary>
    /// Despawns the squad and clears the soldier fields, so the next SetReady finds all three null
    /// and spawns a fresh squad instead of only resetting stats.
    /// </summary>
    private void OnDisable()
    {
        DestroyUnits();

        objectSoldier1 = null;
        objectSoldier2 = null;
        objectSoldier3 = null;

        soldierRespawnCoolDownCoroutines.Clear();
    }

    /// <summary>
    /// Tiers 1 to 3 read TowerLevel[tier - 1], branch A reads [3] and branch B reads [4]. For tiers
    /// 1 to 3, level 6 or more gives +20 percent health and regen 50, and level 3 to 5 gives only
    /// +20 percent health. Branch A gets -30 percent health, plus a 30 percent shorter respawn at
    /// level 6. Health and regen are only stored here and reach the soldiers at the next
    /// AdjustDamage. Branch B's armor goes straight onto the current soldiers, which must therefore
    /// exist.
    /// </summary>
    public void CheckTowerLevelAndUpgrade(Barracks bar)
	{
		switch (bar.lvl) {
		case 1:			
            if (mySave.save.TowerLevel[0] >= 6) {
				modifierHealth = 20;
				modifierRegen = 50;
			} else if (mySave.save.TowerLevel[0] >= 3) {
				modifierHealth = 20;
			}
			break;
		case 2:				
			if (mySave.save.TowerLevel[1] >= 6) {
				modifierHealth = 20;
				modifierRegen = 50;
			} else if (mySave.save.TowerLevel[1] >= 3) {
				modifierHealth = 20;
			}
			break;
		case 3:				
			if (mySave.save.TowerLevel[2] >= 6) {
				modifierHealth = 20;
				modifierRegen = 50;
			} else if (mySave.save.TowerLevel[2] >= 3) {
				modifierHealth = 20;
			}
			break;
		case 4:
			switch (bar.lvl4Type)
			{
                case Lvl4Type.A:
                {
                    if (mySave.save.TowerLevel[3] >= 6)
                    {
                        // Keeps the uncut time so RemoveTowerUpgrades can restore it; for example,
                        // a respawnTime of 10 becomes 10 - 10 / 100 * 30 = 7. Each call cuts again
                        // and saves the current value, so calls must alternate with
                        // RemoveTowerUpgrades.
                        originalrespawnrate = barracks.respawnTime;
                        barracks.respawnTime -= barracks.respawnTime / 100 * 30;
                        modifierHealth = -30;
                    }
                    else if (mySave.save.TowerLevel[3] >= 3)
                    {
                        modifierHealth = -30;
                    }
                    break;
                }
                case Lvl4Type.B:
                {
                    if (mySave.save.TowerLevel[4] >= 3)
                    {
                        // The armor is added, not assigned, so each call stacks another 20 until
                        // RemoveTowerUpgrades subtracts it.
                        objectSoldier1.AddToModifierArmor(20);
                        objectSoldier2.AddToModifierArmor(20);
                        objectSoldier3.AddToModifierArmor(20);
                    }
                    break;
                }
			}
			break;
		}
	}

    /// <summary>
    /// Respawn time saved before the branch A cut; it only holds a value after
    /// CheckTowerLevelAndUpgrade took the level 6 branch A path.
    /// </summary>
    float originalrespawnrate;

	/// <summary>
	/// Mirrors CheckTowerLevelAndUpgrade, resetting or negating the values, and must use the same bar.lvl and
	/// lvl4Type that were applied.
	/// </summary>
	public void RemoveTowerUpgrades(Barracks bar) {
		// Health and regen modifiers are zeroed rather than subtracted, so after removal none
		// remains, however many times they were set.
		switch (bar.lvl) {
		case 1:			
			if (mySave.save.TowerLevel[0] >= 6) {
				modifierHealth = 0;
				modifierRegen = 0;
			} else if (mySave.save.TowerLevel[0] >= 3) {
				modifierHealth = 0;
			}
			break;
		case 2:				
			if (mySave.save.TowerLevel[1] >= 6) {
				modifierHealth = 0;
				modifierRegen = 0;
			} else if (mySave.save.TowerLevel[1] >= 3) {
				modifierHealth = 0;
			}
			break;
		case 3:				
			if (mySave.save.TowerLevel[2] >= 6) {
				modifierHealth = 0;
				modifierRegen = 0;
			} else if (mySave.save.TowerLevel[2] >= 3) {
				modifierHealth = 0;
			}
			break;
		case 4:
			switch (bar.lvl4Type)
			{
                case Lvl4Type.A:
                {
                    if (mySave.save.TowerLevel[3] >= 6)
                    {
                        barracks.respawnTime = originalrespawnrate;
                        modifierHealth = 0;
                    }
                    else if (mySave.save.TowerLevel[3] >= 3)
                    {
                        modifierHealth = 0;
                    }
                    break;
                }
                case Lvl4Type.B:
                {
                    if (mySave.save.TowerLevel[4] >= 3)
                    {
                        objectSoldier1.AddToModifierArmor(-20);
                        objectSoldier2.AddToModifierArmor(-20);
                        objectSoldier3.AddToModifierArmor(-20);
                    }
                    break;
                }
			}
			break;
		}
	}

    /// <summary>
    /// Stores the barracks first, because both paths read it. With no soldiers it spawns and fully
    /// sets up a squad. If any soldier field is set, it only calls SetStats on the existing three
    /// and skips AdjustDamage.
    /// </summary>
    public void SetReady(Barracks barracks)
    {
		this.barracks = barracks;

        if(objectSoldier1 == null && objectSoldier2 == null && objectSoldier3 == null)
        {
            InitialiseSoldiers();
        }
        else
        {
            InitialiseSoldierStats();
        }
    }

    public void RallyPointPlaced()
    {        
        objectSoldier1.RallyPointPlaced();
        objectSoldier2.RallyPointPlaced();
        objectSoldier3.RallyPointPlaced();
    }

    /// <summary>
    /// Rebuilds the whole squad from the prefab for the current tier or branch and rescales its
    /// stats.
    /// </summary>
    public void RespawnAndUpgrade()
    {
        DestroyUnits();
        InitialiseSoldiers();
    }

    public void DestroyUnits()
    {
        DestroyBarracksUnit(objectSoldier1);
        DestroyBarracksUnit(objectSoldier2);
        DestroyBarracksUnit(objectSoldier3);
    }

    /// <summary>
    /// Order matters: units are spawned and given their points and barracks, then SetStats loads
    /// the tier stats, and only then does AdjustDamage read those stats and scale them.
    /// </summary>
    private void InitialiseSoldiers()
    {            
        objectSoldier1 = InstantiateBarracksUnit();
        objectSoldier2 = InstantiateBarracksUnit();
        objectSoldier3 = InstantiateBarracksUnit();

        objectSoldier1.name = "barrack_unit_1";
        objectSoldier2.name = "barrack_unit_2";
        objectSoldier3.name = "barrack_unit_3";

        objectSoldier1.SetReady(objectSoldierPoint1, barracks);
        objectSoldier2.SetReady(objectSoldierPoint2, barracks);
        objectSoldier3.SetReady(objectSoldierPoint3, barracks);

        InitialiseSoldierStats();

        AdjustDamage();
    }    

    void AdjustDamage()
    {
        // All three soldiers share one tier, so the first soldier's base stats stand for the whole
        // squad.
        dmgLow = objectSoldier1.stats.damage.damageLow;
        dmgHigh = objectSoldier1.stats.damage.damageHigh;
        dmgLowAOE = objectSoldier1.stats.damage.damageAOELow;
        dmgHighAOE = objectSoldier1.stats.damage.damageAOEHigh;
        health = objectSoldier1.stats.maxHealth;     

        // Level 1 is the fallback when no tier matches, and it leaves the stats unscaled.
        int lvl = 1;

        if (barracks.lvl == 1)
            lvl = mySave.save.TowerLevel[0];
        if (barracks.lvl == 2)
            lvl = mySave.save.TowerLevel[1];
        if (barracks.lvl == 3)
            lvl = mySave.save.TowerLevel[2];
        if (barracks.lvl == 4 && barracks.lvl4Type == Lvl4Type.A)
            lvl = mySave.save.TowerLevel[3];
        if (barracks.lvl == 4 && barracks.lvl4Type == Lvl4Type.B)
            lvl = mySave.save.TowerLevel[4];

        if (lvl <= 1)
        {
            objectSoldier1.useBase = true;
            objectSoldier2.useBase = true;
            objectSoldier3.useBase = true;
        }

        float dLow = dmgLow;
        float dHigh = dmgHigh;

        float dAOELow = dmgLowAOE;
        float dAOEHigh = dmgHighAOE;
        float scaledHealth = health;

        // Compounds the multiplier lvl - 1 times and rounds up only at the end. For example,
        // damageLow 10 with multiplier 1.1 at level 3 gives 10 * 1.1 * 1.1 = 12.1, which is stored
        // as 13.
        for (int i = 1; i < lvl; i++)
        {
            dLow *= mySave.save.TowerLevelUpMultiplyer;
            dHigh *= mySave.save.TowerLevelUpMultiplyer;

            dAOELow *= mySave.save.TowerLevelUpMultiplyer;
            dAOEHigh *= mySave.save.TowerLevelUpMultiplyer;

            scaledHealth *= mySave.save.TowerLevelUpMultiplyer;
        }


        dmgLow = Mathf.CeilToInt(dLow);
        dmgHigh = Mathf.CeilToInt(dHigh);

        dmgLowAOE = Mathf.CeilToInt(dAOELow);
        dmgHighAOE = Mathf.CeilToInt(dAOEHigh);
        health = Mathf.CeilToInt(scaledHealth);

        objectSoldier1.BarrackSoldierStats.damage.damageLow = objectSoldier2.BarrackSoldierStats.damage.damageLow = objectSoldier3.BarrackSoldierStats.damage.damageLow = dmgLow;
        objectSoldier1.BarrackSoldierStats.damage.damageHigh = objectSoldier2.BarrackSoldierStats.damage.damageHigh = objectSoldier3.BarrackSoldierStats.damage.damageHigh = dmgHigh;

        objectSoldier1.BarrackSoldierStats.damage.damageAOELow = objectSoldier2.BarrackSoldierStats.damage.damageAOELow = objectSoldier3.BarrackSoldierStats.damage.damageAOELow = dmgLowAOE;
        objectSoldier1.BarrackSoldierStats.damage.damageAOEHigh = objectSoldier2.BarrackSoldierStats.damage.damageAOEHigh = objectSoldier3.BarrackSoldierStats.damage.damageAOEHigh = dmgHighAOE;

        // The health modifier is a rounded percentage of the scaled health: health 100 with
        // modifierHealth 20 gives 120, and with -30 gives 70. life gets the same value, so the
        // soldiers start at full health.
        objectSoldier1.BarrackSoldierStats.maxHealth = objectSoldier2.BarrackSoldierStats.maxHealth = objectSoldier3.BarrackSoldierStats.maxHealth = health + (int)Math.Round((double)(health / 100f) * modifierHealth);
		objectSoldier1.life = objectSoldier2.life = objectSoldier3.life = health + (int)Math.Round((double)(health / 100f) * modifierHealth);

		// Passes the regen modifier last set by CheckTowerLevelAndUpgrade (0 or 50) to all three
		// soldiers.
		RegnenerationPacks(modifierRegen);
    }

	/// <summary>
	/// A lvl4Type other than None takes priority over lvl, so a tier 4 barracks loads its branch
	/// stats.
	/// </summary>
	void InitialiseSoldierStats() {
		if (barracks.lvl4Type == Lvl4Type.None) {
			objectSoldier1.SetStats(barracks.lvl);
			objectSoldier2.SetStats(barracks.lvl);
			objectSoldier3.SetStats(barracks.lvl);
		} else {
			objectSoldier1.SetStats(barracks.lvl4Type);
			objectSoldier2.SetStats(barracks.lvl4Type);
			objectSoldier3.SetStats(barracks.lvl4Type);
		}
	}

    public void UpgradeLvl4Skill(TowerSkillNumber skillNumber)
    {
        objectSoldier1.UpgradeLvl4Skill(skillNumber);
        objectSoldier2.UpgradeLvl4Skill(skillNumber);
        objectSoldier3.UpgradeLvl4Skill(skillNumber);
    }

    /// <summary>
    /// Cancelling the pending cooldown first keeps RespawnSoldier from reactivating a unit that has
    /// already gone back to the pool.
    /// </summary>
    public void DestroyBarracksUnit(BarrackUnit unit)
    {
        if (unit == null)
        {
            return;
        }

        if (soldierRespawnCoolDownCoroutines.TryGetValue(unit, out Coroutine cooldown))
        {
            StopCoroutine(cooldown);
            soldierRespawnCoolDownCoroutines.Remove(unit);
        }

        PoolingManager.despawn(unit.gameObject);
    }

    BarrackUnit InstantiateBarracksUnit() 
    {
		BarrackUnit barrackUnit = null;

		// Spawns from the tier list until a level 4 branch is chosen; after that, the branch
		// prefab is used.
		if (barracks.lvl4Type == Lvl4Type.None) {
            barrackUnit = InstantiateUntilLvl4();
		} else {
		    barrackUnit = InstantiateLvl4Unit();
		}

		return barrackUnit;
    }

	BarrackUnit InstantiateUntilLvl4() {
	    // The list is indexed by the tier number itself, so it needs an element at index lvl; for
	    // example, tier 3 reads element 3.
	    BarrackUnit barrackUnit = 
                    PoolingManager.spawn(barracksUnitPrefab[barracks.lvl], barracksUnitSpawnpoint.transform.position, Quaternion.identity).GetComponent<BarrackUnit>();

        barrackUnit.transform.SetParent(transform);
		return barrackUnit;
	}

	BarrackUnit InstantiateLvl4Unit() {
		BarrackUnit barrackUnit = null;

		switch (barracks.lvl4Type) {
		    case Lvl4Type.A:
                barrackUnit = 
                    PoolingManager.spawn(lvl4AUnitPrefab, barracksUnitSpawnpoint.transform.position, Quaternion.identity).GetComponent<BarrackUnit>();
                break;
		    case Lvl4Type.B:
                barrackUnit =
                    PoolingManager.spawn(lvl4BUnitPrefab, barracksUnitSpawnpoint.transform.position, Quaternion.identity).GetComponent<BarrackUnit>();
                break;
            default:
                // Reached only if lvl4Type holds a value other than None, A or B, since
                // InstantiateBarracksUnit handles None separately.
                throw new InvalidEnumArgumentException();
		}

		barrackUnit.transform.SetParent(transform);
		return barrackUnit;
	}

	/// <summary>
	/// Deactivates the unit first so it leaves play at once, then either uses a ready droid for an
	/// instant respawn or starts the timed cooldown. Dictionary.Add throws if this unit already has
	/// a pending cooldown, so a unit must not be reported dead twice before it respawns.
	/// </summary>
	public void MinionIsDead(BarrackUnit soldier) {
        soldier.gameObject.SetActive(false);

        if (barracks.CheckIfDroidIsReady())
        {
            InstantDroidRespawn(soldier);
            return;
        }
        
        soldierRespawnCoolDownCoroutines.Add(soldier, StartCoroutine(RespawnCoolDown(soldier)));
    }

    /// <summary>
    /// Plays the respawn effect at the barracks and revives the unit, then marks the droid as used.
    /// </summary>
    void InstantDroidRespawn(BarrackUnit soldier)
    {
        PoolingManager.spawn(droidRespawnVFX, transform.position, Quaternion.identity);
        RespawnSoldier(soldier);
        barracks.UseReadyDroid();
    }

    /// <summary>
    /// respawnTime is read when the wait starts, so a later change by CheckTowerLevelAndUpgrade
    /// only affects later deaths.
    /// </summary>
    IEnumerator RespawnCoolDown(BarrackUnit soldier)
    {        
        yield return new WaitForSecondsTimeManager(barracks.respawnTime);

        RespawnSoldier(soldier);
        soldierRespawnCoolDownCoroutines.Remove(soldier);
    }

    /// <summary>
    /// Moves the unit to the spawn point before activating it, sends it back toward its point and
    /// refills its life to effectiveMaxHealth.
    /// </summary>
    void RespawnSoldier(BarrackUnit soldier)
    {
        soldier.transform.position = barracksUnitSpawnpoint.transform.position;
        soldier.gameObject.SetActive(true);
        soldier.SetStateMovingToDestination();
        soldier.SetLife(soldier.effectiveMaxHealth);
    }

    /// <summary>
    /// This method and the three below it add the amount to each soldier, so repeated calls stack;
    /// all three soldiers must exist.
    /// </summary>
    public void UpgradeUnitLife(float amount) {   
        objectSoldier1.AddToModifierHealth(amount);
        objectSoldier2.AddToModifierHealth(amount);
        objectSoldier3.AddToModifierHealth(amount);
    }

    public void RegnenerationPacks(float amount) {   
        objectSoldier1.AddToModifierRegen(amount);
        objectSoldier2.AddToModifierRegen(amount);
        objectSoldier3.AddToModifierRegen(amount);
    }

    public void QuickInjection(float amount) {   
        objectSoldier1.AddToModifierRegenCooldown(amount);
        objectSoldier2.AddToModifierRegenCooldown(amount);
        objectSoldier3.AddToModifierRegenCooldown(amount);
    }

    public void AttackSpeedUpgrade(float amount) {   
        objectSoldier1.AddToModifierAttackFrequency(amount);
        objectSoldier2.AddToModifierAttackFrequency(amount);
        objectSoldier3.AddToModifierAttackFrequency(amount);
    }
}
