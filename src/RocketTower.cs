/*
 * Runs a rocket tower that turns its head toward a ground target and fires single rockets once the
 * aim is within a wide tolerance, with a cooldown between shots. Update drives RotateHead and
 * calls DoAction. Shoot spawns the rocket through ShootRocket, which also restarts the cooldown
 * coroutine that controls readyToShoot. Saved levels in mySave.save.TowerLevel slots 15 to 19
 * scale direct and area damage in AdjustDamage, and CheckTowerLevelAndUpgrade uses them to add
 * range, an area bonus or a stun chance. Model changes rebuild the damage and re-read the head and
 * spawn point.
 */
using System;
using System.Collections;
using UnityEngine;

public class RocketTower : TowerBase
{
    /// <summary>
    /// Update fires as soon as the remaining head angle drops below this value, so rockets can
    /// launch before the head has fully turned.
    /// </summary>
    public float allowedDegreeBeforeShooting = 20f;

    [Header("RocketTower")]
    public GameObject objectGunhead;

    public GameObject objectRocket;

    public GameObject objectRange;

    public GameObject rocketSpawnPoint;

    public TowerTargetting towerTargetting;

    public Transform tower;

    private int dmgLow;

    private int dmgHigh;

    private int dmgLowAOE;

    private int dmgHighAOE;

    /// <summary>
    /// Percentage added only to area damage; CheckTowerLevelAndUpgrade sets it to 30 or 0, and
    /// AdjustDamage reads it.
    /// </summary>
    private int modifierAOE;

    private float angleDegreeToTarget;

    private bool itBurns;

    /// <summary>
    /// Passed to each rocket at launch; it is 20 for variant B at saved level 3 or more and 0
    /// otherwise.
    /// </summary>
    private float stunchance;

    /// <summary>
    /// Handle to the running cooldown, kept so a new shot or OnDisable can stop it; it is null when
    /// no cooldown is running.
    /// </summary>
    private Coroutine currentShootRocketCooldownCoroutine;

    /// <summary>
    /// When true, each successful Shoot also applies a burn to the current target.
    /// </summary>
    public bool ItBurns
    {
        get
        {
            return itBurns;
        }
        set
        {
            itBurns = value;
        }
    }

    protected override void Awake()
    {
        Type = TowerType.RocketTower;
        // base.Awake runs before the targeting component is fetched; from then on the targeter is
        // set not to hit flying targets.
        base.Awake();
        towerTargetting = base.gameObject.GetComponent<TowerTargetting>();
        towerTargetting.canHitFlying = false;
    }

    private void Start()
    {
        // Copied once at start; every rocket fired later is given this speed.
        storedProjectileSpeed = stats.projectileSpeed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        itBurns = false;
        stunchance = 0f;
        modifierAOE = 0;
        angleDegreeToTarget = 0f;
        // The handle is stopped and cleared, so the next ShootRocket starts with no cooldown
        // tracked.
        if (currentShootRocketCooldownCoroutine != null)
        {
            StopCoroutine(currentShootRocketCooldownCoroutine);
            currentShootRocketCooldownCoroutine = null;
        }
    }

    public override void SetReady(TowerPlacement _towerSpot, float _interfaceX, float _interfaceY, bool _descriptionBoxRight)
    {
        base.SetReady(_towerSpot, _interfaceX, _interfaceY, _descriptionBoxRight);
        ApplyUpgrades();
    }

    private void ApplyUpgrades()
    {
        UpgradeType[] upgradeTypesPrGroup = UpgradeFunctions.GetUpgradeTypesPrGroup(UpgradeGroupType.RocketTower);
        foreach (UpgradeType type in upgradeTypesPrGroup)
        {
            UpgradeFunctions.ApplyTowerUpgrade(type, this);
        }
    }

    private void Update()
    {
        // Unlike the gun tower there is no ammunition check: a target, no stun and the aim angle
        // are the only gates before DoAction.
        if (towerTargetting.target != null && !m_towerStuned)
        {
            RotateHead();
            if (angleDegreeToTarget < allowedDegreeBeforeShooting)
            {
                DoAction();
            }
        }
    }

    private void RotateHead()
    {
        Quaternion to = Quaternion.LookRotation(towerTargetting.target.transform.position - objectGunhead.transform.position, Vector3.up);
        // Yaw is shifted by −90 degrees, and the angle measured afterward is taken against this
        // shifted rotation.
        to.eulerAngles = new Vector3(to.eulerAngles.x, to.eulerAngles.y - 90f, to.eulerAngles.z);
        to.z = 0f;
        // The turn fraction is deltaTime·10·timeScale, about 17% of the remaining angle per frame
        // at 60 fps and scale 1.
        objectGunhead.transform.rotation = Quaternion.Slerp(objectGunhead.transform.rotation, to, Time.deltaTime * 10f * TimeManager.instance.GetSet_ScaleTimeGame);
        angleDegreeToTarget = Quaternion.Angle(objectGunhead.transform.rotation, to);
    }

    public override void Shoot()
    {
        // Without a target nothing is fired and no cooldown starts.
        if (!(towerTargetting.target == null))
        {
            ShootRocket();
            // Reassigns the public tower field to the object's fifth child on every shot.
            tower = base.gameObject.transform.GetChild(4);
            GameGlobals.AudioManager.PlaySoundOnce(currentTowerShot);
            if (itBurns)
            {
                ApplyItBurns();
            }
            if (shotVFX != null)
            {
                PoolingManager.spawn(currentTowerVFX, rocketSpawnPoint.transform.position, Quaternion.identity);
            }
        }
    }

    private void ShootRocket()
    {
        // Only one cooldown runs at a time: the previous one is stopped before the new one starts,
        // so readyToShoot follows the latest shot.
        if (currentShootRocketCooldownCoroutine != null)
        {
            StopCoroutine(currentShootRocketCooldownCoroutine);
        }
        currentShootRocketCooldownCoroutine = StartCoroutine(coolDown());
        // Each rocket is a new instance rather than one taken from PoolingManager.
        Rocket rocket = UnityEngine.Object.Instantiate(currentTowerProjectile, rocketSpawnPoint.transform.position, rocketSpawnPoint.transform.rotation).GetComponent<Rocket>();
        // The targeter's out-of-range callback is replaced on every launch, so only the newest
        // rocket's handler stays registered.
        towerTargetting.onOutOfRange = rocket.TargetOutOfRange;
        rocket.speed = storedProjectileSpeed;
        rocket.stunChance = stunchance;
        rocket.SetReady(towerTargetting.target, effectiveDamage);
    }

    private IEnumerator coolDown()
    {
        readyToShoot = false;
        // readyToShoot stays false for effectiveAttackFrequency seconds as measured by
        // WaitForSecondsTimeManager.
        yield return new WaitForSecondsTimeManager(effectiveAttackFrequency);
        readyToShoot = true;
        currentShootRocketCooldownCoroutine = null;
    }

    public override void CheckTowerLevelAndUpgrade()
    {
        // Levels 1 to 3 use slots 15 to 17: 6 or more adds 20 range and a 30 percent area bonus,
        // and 3 to 5 adds only the range. At level 4, variant A (slot 18) gets range and variant B
        // (slot 19) a stun chance of 20, both from saved level 3.
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[15] >= 6)
                {
                    AddToModifierRange(20);
                    // Only AdjustDamage reads modifierAOE, so this bonus reaches effectiveDamage
                    // only after AdjustDamage runs again.
                    modifierAOE = 30;
                }
                else if (mySave.save.TowerLevel[15] >= 3)
                {
                    AddToModifierRange(20);
                }
                break;
            case 2:
                if (mySave.save.TowerLevel[16] >= 6)
                {
                    AddToModifierRange(20);
                    modifierAOE = 30;
                }
                else if (mySave.save.TowerLevel[16] >= 3)
                {
                    AddToModifierRange(20);
                }
                break;
            case 3:
                if (mySave.save.TowerLevel[17] >= 6)
                {
                    AddToModifierRange(20);
                    modifierAOE = 30;
                }
                else if (mySave.save.TowerLevel[17] >= 3)
                {
                    AddToModifierRange(20);
                }
                break;
            case 4:
                switch (lvl4Type)
                {
                    case Lvl4Type.A:
                        if (mySave.save.TowerLevel[18] >= 3)
                        {
                            AddToModifierRange(20);
                        }
                        break;
                    case Lvl4Type.B:
                        if (mySave.save.TowerLevel[19] >= 3)
                        {
                            stunchance = 20f;
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Variant B's stun chance is reset here as well, so it does not stay after the upgrades are removed.
    /// </summary>
    public override void RemoveTowerUpgrades()
    {
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[15] >= 6)
                {
                    AddToModifierRange(-20);
                    modifierAOE = 0;
                }
                else if (mySave.save.TowerLevel[15] >= 3)
                {
                    AddToModifierRange(-20);
                }
                break;
            case 2:
                if (mySave.save.TowerLevel[16] >= 6)
                {
                    AddToModifierRange(-20);
                    modifierAOE = 0;
                }
                else if (mySave.save.TowerLevel[16] >= 3)
                {
                    AddToModifierRange(-20);
                }
                break;
            case 3:
                if (mySave.save.TowerLevel[17] >= 6)
                {
                    AddToModifierRange(-20);
                    modifierAOE = 0;
                }
                else if (mySave.save.TowerLevel[17] >= 3)
                {
                    AddToModifierRange(-20);
                }
                break;
            case 4:
                switch (lvl4Type)
                {
                    case Lvl4Type.A:
                        if (mySave.save.TowerLevel[18] >= 3)
                        {
                            AddToModifierRange(-20);
                        }
                        break;
                    case Lvl4Type.B:
                        stunchance = 0f;
                        break;
                }
                break;
        }
    }

    private void ApplyItBurns()
    {
        if (towerTargetting.target != null)
        {
            // The burn is applied through the ItBurns component on the Skill1 object in
            // acquiredSkills.
            acquiredSkills[TowerSkillNumber.Skill1].GetComponent<ItBurns>().ApplyBurn(towerTargetting.target);
        }
    }

    public override void ChangeModel(Lvl4Type lvl4Type)
    {
        base.ChangeModel(lvl4Type);
        SetupTower();
    }

    protected override void ChangeModel()
    {
        base.ChangeModel();
        SetupTower();
    }

    private void SetupTower()
    {
        // Upgrades are applied once, in SetReady, as the other towers do; a model change keeps them.
        AdjustDamage();
        // The head comes from the model's towerHead, and rockets launch from the model's
        // bulletSpawnPoint.
        objectGunhead = currentTowerObject.GetComponent<TowerModel>().towerHead;
        rocketSpawnPoint = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint;
    }

    private void AdjustDamage()
    {
        // Starts again from the unscaled stats each time, so repeated calls do not compound the
        // multiplier.
        dmgLow = stats.damage.damageLow;
        dmgHigh = stats.damage.damageHigh;
        dmgLowAOE = stats.damage.damageAOELow;
        dmgHighAOE = stats.damage.damageAOEHigh;
        // Slots 15 to 19 follow the same level and variant mapping as the gun tower's slots 5 to
        // 9; any other combination stays at 1.
        int savedLevel = 1;
        if (lvl == 1)
        {
            savedLevel = mySave.save.TowerLevel[15];
        }
        if (lvl == 2)
        {
            savedLevel = mySave.save.TowerLevel[16];
        }
        if (lvl == 3)
        {
            savedLevel = mySave.save.TowerLevel[17];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.A)
        {
            savedLevel = mySave.save.TowerLevel[18];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.B)
        {
            savedLevel = mySave.save.TowerLevel[19];
        }
        // At saved level 1 or below, nothing is scaled and effectiveDamage keeps its current
        // value.
        if (savedLevel <= 1)
        {
            return;
        }
        float scaledLow = dmgLow;
        float scaledHigh = dmgHigh;
        float scaledAoeLow = dmgLowAOE;
        float scaledAoeHigh = dmgHighAOE;
        // All four values are multiplied savedLevel − 1 times and then rounded up separately.
        for (int i = 1; i < savedLevel; i++)
        {
            scaledLow *= mySave.save.TowerLevelUpMultiplyer;
            scaledHigh *= mySave.save.TowerLevelUpMultiplyer;
            scaledAoeLow *= mySave.save.TowerLevelUpMultiplyer;
            scaledAoeHigh *= mySave.save.TowerLevelUpMultiplyer;
        }
        dmgLow = Mathf.CeilToInt(scaledLow);
        dmgHigh = Mathf.CeilToInt(scaledHigh);
        dmgLowAOE = Mathf.CeilToInt(scaledAoeLow);
        dmgHighAOE = Mathf.CeilToInt(scaledAoeHigh);
        effectiveDamage.damageLow = dmgLow + (int)Math.Round((double)(dmgLow / 100f) * modifierDamage);
        effectiveDamage.damageHigh = dmgHigh + (int)Math.Round((double)(dmgHigh / 100f) * modifierDamage);
        // Area damage adds modifierDamage and modifierAOE as separate rounded percentages: AOE 50
        // with modifierDamage 10 and modifierAOE 30 gives 50 + 5 + 15 = 70.
        effectiveDamage.damageAOELow = dmgLowAOE + (int)Math.Round((double)(dmgLowAOE / 100f) * modifierDamage) + (int)Math.Round((double)(dmgLowAOE / 100f) * modifierAOE);
        effectiveDamage.damageAOEHigh = dmgHighAOE + (int)Math.Round((double)(dmgHighAOE / 100f) * modifierDamage) + (int)Math.Round((double)(dmgHighAOE / 100f) * modifierAOE);
    }
}
