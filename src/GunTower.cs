/*
 * Runs a rotating gun tower that aims its head at the current target, fires bullet bursts from one
 * to three spawn points, and periodically switches into a timed Massacre mode. Update turns the
 * head, gates firing on the remaining aim angle, and calls MassacreBehaviour every frame.
 * DoShootingSequence is the coroutine that spends currentBulletsInTower and sets readyToShoot back
 * to true when it ends. SetMassacre switches damage, burst delay and magazine size between their
 * normal and Massacre values. AdjustDamage and SetupTower rebuild base damage and spawn points
 * after a model change, and saved levels in mySave.save.TowerLevel slots 5 to 9 drive both damage
 * scaling and the crit, frequency and range bonuses.
 */
using System;
using System.Collections;
using UnityEngine;

public class GunTower : TowerBase
{
    /// <summary>
    /// Counter for GetBulletSpawnPoint; it is increased before each use, so starting at 1 makes the
    /// first shot use index 2 modulo the array length.
    /// </summary>
    private int bulletSpawnPointToggle = 1;

    private int amountOfSpawnPoints = 1;

    /// <summary>
    /// Largest remaining angle, in degrees, between the head and its look rotation at which Update
    /// lets the tower act.
    /// </summary>
    public float allowedDegreeBeforeShooting = 2f;

    [Header("GunTower")]
    public GameObject objectGunhead;

    public GameObject objectBullet;

    public GameObject objectMuzzle;

    public GameObject gaussCannonMuzzle;

    public GameObject bulletSpawnPoint;

    public GameObject bulletSpawnPoint2;

    public GameObject bulletSpawnPoint3;

    public GameObject[] bulletSpawnPoints;

    public AudioClip massacreAudio;

    private TowerTargetting towerTargetting;

    /// <summary>
    /// Compared against UnityEngine.Random.value in both fire methods, so it works as a fraction:
    /// 0.05 gives roughly one shot in twenty the fixed high damage.
    /// </summary>
    public float instantDeathChance;

    private float angleDegreeToTarget;

    private MassacreConeDetection coneDetection;

    public Massacre massacreScript;

    private float timer;

    /// <summary>
    /// Remaining Massacre time; it is loaded from massacreScript.skillDuration and counted down
    /// only while a target is acquired.
    /// </summary>
    public float massacreTimer;

    /// <summary>
    /// Countdown until Massacre starts; it is reloaded from massacreScript.cooldownTime each time
    /// Massacre ends.
    /// </summary>
    public float massacreCD;

    public bool massacreSkillActive;

    /// <summary>
    /// Cone angle copied from massacreScript.splashAngle when Massacre starts; BulletHitTrigger
    /// passes it to the splash check.
    /// </summary>
    public float massacreAngle;

    public int debugBullet;

    /// <summary>
    /// Level-scaled base damage from AdjustDamage, before modifierDamage or the Massacre
    /// percentage; both branches of SetMassacre derive effectiveDamage from it.
    /// </summary>
    private int dmgLow;

    private int dmgHigh;

    [ContextMenu("Upgrade")]
    public void Editor_Upgrade()
    {
        DoBasicUpgrade();
    }

    protected override void Awake()
    {
        // Type and both component lookups are set before base.Awake runs, so they are already in
        // place during the base initialisation.
        Type = TowerType.GunTower;
        towerTargetting = base.gameObject.GetComponent<TowerTargetting>();
        coneDetection = GetComponentInChildren<MassacreConeDetection>();
        base.Awake();
        // Until SetupTower replaces it, the array holds the inspector spawn point in slot 0 and
        // nulls in slots 1 and 2.
        bulletSpawnPoints = new GameObject[3]
        {
            bulletSpawnPoint,
            null,
            null
        };
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // SetMassacre(false) also restores normal damage, burst delay, attack frequency and
        // magazine size, so the tower is in its normal state when it is enabled again.
        SetMassacre(enabled: false);
        massacreAngle = 0f;
        angleDegreeToTarget = 0f;
    }

    public override void SetReady(TowerPlacement _towerSpot, float _interfaceX, float _interfaceY, bool _descriptionBoxRight)
    {
        base.SetReady(_towerSpot, _interfaceX, _interfaceY, _descriptionBoxRight);
        ApplyUpgrades();
    }

    public override void CheckTowerLevelAndUpgrade()
    {
        // Levels 1 to 3 read saved slots 5, 6 and 7: a saved level of 6 or more adds 10 crit
        // chance and 20 attack frequency modifier, and 3 to 5 adds only the crit. Level 4 adds
        // range only for variant B with slot 9 at 3 or more.
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[5] >= 6)
                {
                    AddToEffectiveCritChance(10f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[5] >= 3)
                {
                    AddToEffectiveCritChance(10f);
                }
                break;
            case 2:
                if (mySave.save.TowerLevel[6] >= 6)
                {
                    AddToEffectiveCritChance(10f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[6] >= 3)
                {
                    AddToEffectiveCritChance(10f);
                }
                break;
            case 3:
                if (mySave.save.TowerLevel[7] >= 6)
                {
                    AddToEffectiveCritChance(10f);
                    AddToModifierAttackFrequency(20);
                }
                else if (mySave.save.TowerLevel[7] >= 3)
                {
                    AddToEffectiveCritChance(10f);
                }
                break;
            case 4:
                {
                    // lvl4Type != Lvl4Type.None is implied by the equality with B; only the B
                    // variant at saved level 3 or more gets the range bonus.
                    if (lvl4Type != Lvl4Type.None && lvl4Type == Lvl4Type.B && mySave.save.TowerLevel[9] >= 3)
                    {
                        AddToModifierRange(20);
                    }
                    break;
                }
        }
    }

    public override void RemoveTowerUpgrades()
    {
        // Mirrors CheckTowerLevelAndUpgrade with negated amounts; it cancels the earlier bonuses
        // only if lvl, lvl4Type and the saved levels are the same as when they were added.
        switch (lvl)
        {
            case 1:
                if (mySave.save.TowerLevel[5] >= 6)
                {
                    AddToEffectiveCritChance(-10f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[5] >= 3)
                {
                    AddToEffectiveCritChance(-10f);
                }
                break;
            case 2:
                if (mySave.save.TowerLevel[6] >= 6)
                {
                    AddToEffectiveCritChance(-10f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[6] >= 3)
                {
                    AddToEffectiveCritChance(-10f);
                }
                break;
            case 3:
                if (mySave.save.TowerLevel[7] >= 6)
                {
                    AddToEffectiveCritChance(-10f);
                    AddToModifierAttackFrequency(-20);
                }
                else if (mySave.save.TowerLevel[7] >= 3)
                {
                    AddToEffectiveCritChance(-10f);
                }
                break;
            case 4:
                {
                    if (lvl4Type != Lvl4Type.None && lvl4Type == Lvl4Type.B && mySave.save.TowerLevel[9] >= 3)
                    {
                        AddToModifierRange(-20);
                    }
                    break;
                }
        }
    }

    private void ApplyUpgrades()
    {
        // Applies every upgrade type registered for the GunTower group; SetReady calls it once
        // after the base setup.
        UpgradeType[] upgradeTypesPrGroup = UpgradeFunctions.GetUpgradeTypesPrGroup(UpgradeGroupType.GunTower);
        foreach (UpgradeType type in upgradeTypesPrGroup)
        {
            UpgradeFunctions.ApplyTowerUpgrade(type, this);
        }
    }

    private void Update()
    {
        // Three gates: a target exists, the tower is not stunned, and at least one bullet remains.
        // Otherwise targetAcquired is cleared, and a running burst stops after its current shot.
        if (towerTargetting.target != null && !m_towerStuned && currentBulletsInTower > 0)
        {
            targetAcquired = true;
            RotateTowardsTarget();
            // While Massacre is active, MassacreBehaviour does the firing, so DoAction is held
            // back even when the head is aimed.
            if (angleDegreeToTarget < allowedDegreeBeforeShooting && !massacreSkillActive)
            {
                DoAction();
            }
        }
        else
        {
            targetAcquired = false;
            Quaternion.LookRotation(base.gameObject.transform.position);
        }
        // Runs every frame whether or not there is a target, so the Massacre cooldown keeps
        // counting down while the tower is idle.
        MassacreBehaviour();
    }

    private void MassacreBehaviour()
    {
        if (!massacreSkillActive)
        {
            if (Lvl4SkillType.Massacre == skillType)
            {
                // The cooldown uses the game time scale; for example, a cooldown of 10 at scale 2
                // ends after 5 real seconds.
                massacreCD -= Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
                if (massacreCD <= 0f)
                {
                    massacreTimer = massacreScript.skillDuration;
                    SetMassacre(enabled: true);
                    StopCoroutine("DoShootingSequence");
                }
            }
        }
        else if (targetAcquired)
        {
            massacreTimer -= Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
            // readyToShoot stays false for a whole Massacre sequence, so a new sequence starts
            // only after the previous one ends, and each starts with the full massacreBullets
            // count.
            if (readyToShoot && massacreSkillActive)
            {
                StartCoroutine(DoShootingSequence(storedBurstShotDelay, stats.gunTower.massacreBullets));
            }
            if (massacreTimer <= 0f)
            {
                SetMassacre(enabled: false);
                // This runs after SetMassacre(false) has restored stats.attackFrequency, so the
                // next normal burst at levels 2 to 4 ends with no reload wait. DoShootingSequence
                // restores the stat value when that burst finishes.
                effectiveAttackFrequency = 0f;
                massacreCD = massacreScript.cooldownTime;
                DoAction();
            }
        }
    }

    private void RotateTowardsTarget()
    {
        Vector3 targetPosition;
        if (!Overridetargetting)
        {
            targetPosition = towerTargetting.target.transform.position;
        }
        else
        {
            targetPosition = OverrideTarget;
        }
        // Both positions are flattened to y = 0, so the look rotation turns the head only
        // horizontally, whatever the height difference.
        targetPosition.y = 0f;
        Vector3 headPosition = objectGunhead.transform.position;
        headPosition.y = 0f;
        Quaternion to = Quaternion.LookRotation(targetPosition - headPosition, Vector3.up);
        to.z = 0f;
        // Each frame the head moves a fraction deltaTime·16·timeScale of the way, so turning slows
        // as the angle shrinks; at 60 fps and scale 1 that is about 27% of the remaining angle.
        objectGunhead.transform.rotation = Quaternion.Slerp(objectGunhead.transform.rotation, to, Time.deltaTime * 16f * TimeManager.instance.GetSet_ScaleTimeGame);
        // Update compares this angle, left after the current frame's step, with
        // allowedDegreeBeforeShooting.
        angleDegreeToTarget = Quaternion.Angle(objectGunhead.transform.rotation, to);
    }

    public override void Shoot()
    {
        // Starts a burst of the whole current magazine; if the target is lost partway, the unfired
        // count stays in currentBulletsInTower for the next call.
        StartCoroutine(DoShootingSequence(storedBurstShotDelay, currentBulletsInTower));
    }

    private IEnumerator DoShootingSequence(float burstShotDelay, int bullets = 1)
    {
        // readyToShoot stays false until the sequence finishes; MassacreBehaviour relies on this
        // to avoid overlapping sequences.
        readyToShoot = false;
        switch (lvl)
        {
            // Level 1, and any level outside 2 to 4, fires one shot per sequence and then waits
            // the attack frequency without changing the magazine count.
            default:
                FireShot();
                yield return new WaitForSecondsTimeManager(effectiveAttackFrequency);
                readyToShoot = true;
                break;
            case 2:
            case 3:
            case 4:
                if (massacreSkillActive)
                {
                    // The head position is saved so the shot jitter can be undone: each shot moves
                    // the head by up to 0.025 units, and the position is restored after the delay.
                    Vector3 origin = objectGunhead.transform.position;
                    GameGlobals.AudioManager.PlaySoundOnce(massacreAudio);
                    while (massacreSkillActive && bullets > 0)
                    {
                        objectGunhead.transform.position += UnityEngine.Random.insideUnitSphere * 0.025f;
                        bullets--;
                        debugBullet = bullets;
                        FireShotMassacre();
                        yield return new WaitForSecondsTimeManager(burstShotDelay);
                        // Losing the target ends the burst early, keeps the unfired count and puts
                        // the head back; the sound is paused here and stopped after the loop.
                        if (!targetAcquired)
                        {
                            currentBulletsInTower = bullets;
                            objectGunhead.transform.position = origin;
                            GameGlobals.AudioManager.PauseSound();
                            break;
                        }
                        objectGunhead.transform.position = origin;
                    }
                    GameGlobals.AudioManager.StopSound();
                    readyToShoot = true;
                }
                else if (!massacreSkillActive)
                {
                    // The loop also ends if Massacre becomes active partway through a burst.
                    while (bullets > 0 && !massacreSkillActive)
                    {
                        bullets--;
                        debugBullet = bullets;
                        FireShot();
                        yield return new WaitForSecondsTimeManager(burstShotDelay);
                        if (!targetAcquired)
                        {
                            currentBulletsInTower = bullets;
                            break;
                        }
                    }
                    // Only an empty magazine triggers the reload wait and the refill from
                    // storedBullets. For example, with 5 bullets and the target lost after the
                    // second shot, currentBulletsInTower becomes 3 and there is no wait.
                    if (bullets == 0)
                    {
                        yield return new WaitForSecondsTimeManager(effectiveAttackFrequency);
                        currentBulletsInTower = storedBullets;
                    }
                    readyToShoot = true;
                    // Resets the frequency, which undoes the zero set when Massacre ends.
                    effectiveAttackFrequency = stats.attackFrequency;
                }
                break;
        }
    }

    /// <summary>
    /// Splash is dealt only for hits that land while Massacre is active, using the cone angle set
    /// when it starts.
    /// </summary>
    public void BulletHitTrigger()
    {
        if (massacreSkillActive)
        {
            coneDetection.GetAngleAndDealSplash(effectiveDamage, massacreAngle);
        }
    }

    public void FireShotMassacre()
    {
        // The spawn point is chosen in rotation, and the bullet position gets a random offset
        // within a 0.15 radius of it.
        int bulletSpawnPoint = GetBulletSpawnPoint();
        Vector3 position = UnityEngine.Random.insideUnitSphere * 0.15f + bulletSpawnPoints[bulletSpawnPoint].transform.position;
        bulletShot bullet = PoolingManager.spawn(currentTowerProjectile, position, bulletSpawnPoints[bulletSpawnPoint].transform.rotation).GetComponent<bulletShot>();
        bullet.speed = storedProjectileSpeed;
        bullet.massacreBullet = true;
        // When Random.value does not exceed instantDeathChance, a new Damage with both bounds at
        // 10,000,000 replaces effectiveDamage, and only its alliance is kept.
        if (UnityEngine.Random.value > instantDeathChance)
        {
            bullet.SetReady(towerTargetting.target, effectiveDamage, base.gameObject, false);
        }
        else
        {
            Damage damage = new Damage();
            damage.damageLow = 10000000;
            damage.damageHigh = 10000000;
            damage.alliance = effectiveDamage.alliance;
            bullet.SetReady(towerTargetting.target, damage, base.gameObject, false);
        }
        // The muzzle effect always spawns at the offset position and is despawned after 0.15
        // seconds.
        PoolingManager.despawnAfterDelay(PoolingManager.spawn(currentTowerVFX, position, bulletSpawnPoints[bulletSpawnPoint].transform.rotation), 0.15f);
    }

    public void SetMassacre(bool enabled)
    {
        // Fetched from the children when needed, so calls from OnDisable or MassacreBehaviour
        // still work if the field was not assigned in the inspector.
        if (massacreScript == null)
        {
            massacreScript = GetComponentInChildren<Massacre>();
        }
        if (enabled)
        {
            massacreSkillActive = true;
            massacreAngle = massacreScript.splashAngle;
            // Skill points 1 to 3 choose the Massacre magazine size; any other value keeps the
            // previous stats.gunTower.massacreBullets.
            switch (currentSkillpoints)
            {
                case 1:
                    stats.gunTower.massacreBullets = massacreScript.bulletsForPoint1;
                    currentBulletsInTower = stats.gunTower.massacreBullets;
                    break;
                case 2:
                    stats.gunTower.massacreBullets = massacreScript.bulletsForPoint2;
                    currentBulletsInTower = stats.gunTower.massacreBullets;
                    break;
                case 3:
                    stats.gunTower.massacreBullets = massacreScript.bulletsForPoint3;
                    currentBulletsInTower = stats.gunTower.massacreBullets;
                    break;
            }
            // Massacre damage is percentOfDmg of the level-scaled base, without modifierDamage;
            // for example, 50 percent of dmgLow 40 gives 20.
            float damageShare = massacreScript.percentOfDmg / 100f;
            effectiveDamage.damageLow = (int)Math.Round((double)damageShare * dmgLow);
            effectiveDamage.damageHigh = (int)Math.Round((double)damageShare * dmgHigh);
            if (Lvl4SkillType.Massacre != skillType)
            {
                skillType = Lvl4SkillType.Massacre;
            }
            // Spreads the whole magazine over the skill duration: 3 seconds with 30 bullets gives
            // a 0.1 second gap between shots.
            storedBurstShotDelay = massacreScript.skillDuration / stats.gunTower.massacreBullets;
            currentBulletsInTower = stats.gunTower.massacreBullets;
        }
        else
        {
            massacreSkillActive = false;
            // Normal damage adds modifierDamage as a rounded percentage of the base: dmgLow 40
            // with modifierDamage 25 gives 40 + 10 = 50.
            effectiveDamage.damageLow = dmgLow + (int)Math.Round((double)(dmgLow / 100f) * modifierDamage);
            effectiveDamage.damageHigh = dmgHigh + (int)Math.Round((double)(dmgHigh / 100f) * modifierDamage);
            storedBurstShotDelay = stats.burstShotDelay;
            effectiveAttackFrequency = stats.attackFrequency;
            storedBullets = stats.gunTower.bullets;
            currentBulletsInTower = storedBullets;
        }
    }

    public void FireShot()
    {
        GameGlobals.AudioManager.PlaySoundOnce(currentTowerShot);
        int bulletSpawnPoint = GetBulletSpawnPoint();
        Vector3 position = UnityEngine.Random.insideUnitSphere * 0.15f + bulletSpawnPoints[bulletSpawnPoint].transform.position;
        bulletShot bullet = PoolingManager.spawn(currentTowerProjectile, position, bulletSpawnPoints[bulletSpawnPoint].transform.rotation).GetComponent<bulletShot>();
        bullet.speed = storedProjectileSpeed;
        bullet.massacreBullet = false;
        if (UnityEngine.Random.value > instantDeathChance)
        {
            bullet.SetReady(towerTargetting.target, effectiveDamage, base.gameObject, false);
        }
        else
        {
            Damage damage = new Damage();
            damage.damageLow = 10000000;
            damage.damageHigh = 10000000;
            damage.alliance = effectiveDamage.alliance;
            bullet.SetReady(towerTargetting.target, damage, base.gameObject, false);
        }
        // Variant B places its muzzle effect at the exact spawn point; the others use the same
        // offset position as the bullet.
        if (lvl4Type == Lvl4Type.B)
        {
            PoolingManager.despawnAfterDelay(PoolingManager.spawn(currentTowerVFX, bulletSpawnPoints[bulletSpawnPoint].transform.position, bulletSpawnPoints[bulletSpawnPoint].transform.rotation), 0.15f);
        }
        else
        {
            PoolingManager.despawnAfterDelay(PoolingManager.spawn(currentTowerVFX, position, bulletSpawnPoints[bulletSpawnPoint].transform.rotation), 0.15f);
        }
    }

    private int GetBulletSpawnPoint()
    {
        bulletSpawnPointToggle++;
        // With three points the order is 2, 0, 1, 2 and so on; with one point the result is always
        // 0.
        return bulletSpawnPointToggle % bulletSpawnPoints.Length;
    }

    public override void ChangeModel(Lvl4Type lvl4Type)
    {
        base.ChangeModel(lvl4Type);
        // The new model has its own head and spawn points, so they and the damage are rebuilt from
        // currentTowerObject after the base call.
        SetupTower();
    }

    public override void UpgradeTowerSkill(TowerSkillNumber skillNumber)
    {
        base.UpgradeTowerSkill(skillNumber);
    }

    protected override void ChangeModel()
    {
        base.ChangeModel();
        SetupTower();
    }

    private void SetupTower()
    {
        AdjustDamage();
        // The fields are cleared first, so a model with fewer spawn points keeps no references
        // left over from the previous model.
        bulletSpawnPoint = null;
        bulletSpawnPoint2 = null;
        bulletSpawnPoint3 = null;
        objectGunhead = currentTowerObject.GetComponent<TowerModel>().towerHead;
        // The third point is checked first. A model with a third point is treated as having all
        // three; otherwise a second point gives two, and anything else gives one. The array length
        // sets the rotation in GetBulletSpawnPoint.
        if (currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint3 != null)
        {
            bulletSpawnPoint = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint;
            bulletSpawnPoint2 = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint2;
            bulletSpawnPoint3 = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint3;
            bulletSpawnPoints = new GameObject[3]
            {
                bulletSpawnPoint,
                bulletSpawnPoint2,
                bulletSpawnPoint3
            };
            amountOfSpawnPoints = 3;
        }
        else if (currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint2 != null)
        {
            bulletSpawnPoint = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint;
            bulletSpawnPoint2 = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint2;
            bulletSpawnPoints = new GameObject[2]
            {
                bulletSpawnPoint,
                bulletSpawnPoint2
            };
            amountOfSpawnPoints = 2;
        }
        else
        {
            bulletSpawnPoint = currentTowerObject.GetComponent<TowerModel>().bulletSpawnPoint;
            bulletSpawnPoints = new GameObject[1]
            {
                bulletSpawnPoint
            };
            amountOfSpawnPoints = 1;
        }
    }

    private void AdjustDamage()
    {
        // Starts again from the unscaled stats each time, so repeated calls do not compound the
        // multiplier.
        dmgLow = stats.damage.damageLow;
        dmgHigh = stats.damage.damageHigh;
        // Save slots 5 to 7 belong to levels 1 to 3, and slots 8 and 9 to level 4 variants A and
        // B; any other combination stays at 1.
        int savedLevel = 1;
        if (lvl == 1)
        {
            savedLevel = mySave.save.TowerLevel[5];
        }
        if (lvl == 2)
        {
            savedLevel = mySave.save.TowerLevel[6];
        }
        if (lvl == 3)
        {
            savedLevel = mySave.save.TowerLevel[7];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.A)
        {
            savedLevel = mySave.save.TowerLevel[8];
        }
        if (lvl == 4 && lvl4Type == Lvl4Type.B)
        {
            savedLevel = mySave.save.TowerLevel[9];
        }
        // At saved level 1 or below, nothing is scaled and effectiveDamage keeps its current
        // value.
        if (savedLevel <= 1)
        {
            return;
        }
        float scaledLow = dmgLow;
        float scaledHigh = dmgHigh;
        // The multiplier is applied savedLevel − 1 times and the result is rounded up: base 10,
        // multiplier 1.1 and saved level 3 give 12.1, stored as 13.
        for (int i = 1; i < savedLevel; i++)
        {
            scaledLow *= mySave.save.TowerLevelUpMultiplyer;
            scaledHigh *= mySave.save.TowerLevelUpMultiplyer;
        }
        dmgLow = Mathf.CeilToInt(scaledLow);
        dmgHigh = Mathf.CeilToInt(scaledHigh);
        effectiveDamage.damageLow = dmgLow + (int)Math.Round((double)(dmgLow / 100f) * modifierDamage);
        effectiveDamage.damageHigh = dmgHigh + (int)Math.Round((double)(dmgHigh / 100f) * modifierDamage);
    }
}
