/*
 * Runs a placed tower from build to sale. The build spot calls SetReady, which clears any state a
 * pooled tower carries, copies the level-1 template stats, spawns the model and parks the menu
 * closed. A tap opens the menu. Each TryToUpgrade method checks the level's tower settings and
 * energy, spends the price (adding it to the tower's value), changes level or skill, and refreshes
 * the panel. Effective damage, delay and range are the copied stats plus accumulated percent
 * modifiers. Subclasses supply Shoot and the research bonuses, which RemoveTowerUpgrades and
 * CheckTowerLevelAndUpgrade take off and put back around every level change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A tower on a build spot: level, template stats, modifiers, model and its own tap menu (upgrades, skills, sale).</summary>
public abstract class TowerBase : MonoBehaviour, IClickable
{
    /// <summary>Model, projectile, shot sound and muzzle effect of one tower level.</summary>
    [Serializable]
    public class LevelSetup
    {
        /// <summary>
        /// Spawned from the pool and parented to the tower, so it follows the tower. A null model
        /// leaves the tower with nothing visible.
        /// </summary>
        public GameObject model;
        /// <summary>
        /// This class does not spawn it. SetModel only copies it into currentTowerProjectile, along
        /// with the shot sound and VFX.
        /// </summary>
        public GameObject projectile;
        public AudioClip shot;
        public GameObject vfx;
    }

    [Header("Tower")]
    public TowerInterface towerInterface;
    public GameObject visibleRadiusObject;
    public GameObject shotVFX;

    /// <summary>Index 0 to 2 for levels 1 to 3, 3 for branch A, 4 for branch B.</summary>
    public LevelSetup[] levelSetups = new LevelSetup[5];

    /// <summary>Skill objects by slot, put under the tower when the skill is bought.</summary>
    public GameObject[] lvl4ASkillPrefabs = new GameObject[3];
    /// <summary>
    /// Used in place of the A list only when lvl4Type is B. Any other value, None included, falls
    /// back to the A list.
    /// </summary>
    public GameObject[] lvl4BSkillPrefabs = new GameObject[3];

    /// <summary>Price of a skill point by the points the skill already has.</summary>
    public int[] skillPointPrices = { 150, 200, 250 };

    /// <summary>
    /// Keys the TemplateHolder lookup and, by its int value, the level's tower settings array, so
    /// it must be set before SetReady.
    /// </summary>
    public TowerType Type { get; set; }

    /// <summary>True while the tower stands on a spot, so bosses only stun placed towers.</summary>
    public bool IsValidTarget { get; private set; }

    /// <summary>
    /// Replaced by the template's Copy() on each level change, so anything written into it lasts
    /// only until the next upgrade.
    /// </summary>
    [HideInInspector] public TowerStats stats = new TowerStats();
    [HideInInspector] public int lvl = 1;
    [HideInInspector] public Lvl4Type lvl4Type = Lvl4Type.None;
    [HideInInspector] public Lvl4SkillType skillType = Lvl4SkillType.None;
    /// <summary>
    /// Points on skills 1, 2 and 3. They are priced through skillPointPrices and capped by
    /// TemplateLoader.maxSkillPoints.
    /// </summary>
    [HideInInspector] public int currentSkillpoints;
    [HideInInspector] public int currentSkillpoints2;
    private int currentSkillpoints3;
    /// <summary>Energy put into the tower; selling returns a share of it.</summary>
    [HideInInspector] public int currentTowerValue;
    /// <summary>
    /// One spawned object per skill number. A number already present is not spawned again on later
    /// points, and all entries are despawned on sale or on SetReady.
    /// </summary>
    public Dictionary<TowerSkillNumber, GameObject> acquiredSkills = new Dictionary<TowerSkillNumber, GameObject>();

    /// <summary>
    /// effectiveDamage is changed in place by the calculation and AddTo methods, not replaced.
    /// </summary>
    [Header("Effective stats")]
    public Damage effectiveDamage = new Damage();
    public float effectiveAttackFrequency;
    public float effectiveRange;

    /// <summary>
    /// Accumulated percentages from outside effects. They outlive level changes, because
    /// SetLevelStats reapplies them, and only SetReady zeroes them.
    /// </summary>
    protected int modifierDamage;
    protected int modifierRange;
    protected int modifierAttackFrequency;
    /// <summary>
    /// Flat bonuses kept apart from the level's own crit values, so CalculateEffectiveStats can add
    /// them again after a level change.
    /// </summary>
    private float bonusCritChance;
    private int bonusCritDamage;

    /// <summary>
    /// Taken from the new stats at each level change, and the tower's bullets start full at
    /// storedBullets.
    /// </summary>
    [HideInInspector] public int storedBullets;
    [HideInInspector] public int currentBulletsInTower;
    [HideInInspector] public float storedBurstShotDelay;
    [HideInInspector] public float storedProjectileSpeed;

    /// <summary>
    /// DoAction fires only while this is true. OnDisable and SetReady both set it back to true.
    /// </summary>
    [HideInInspector] public bool readyToShoot = true;
    [HideInInspector] public bool targetAcquired;
    /// <summary>
    /// This class only sets and clears the flag for the length of StunPeriod. DoAction does not
    /// check it.
    /// </summary>
    [HideInInspector] public bool m_towerStuned;

    /// <summary>With Overridetargetting set, a gun tower aims at OverrideTarget.</summary>
    public bool Overridetargetting;
    public Vector3 OverrideTarget;

    /// <summary>
    /// The current level's model. It is hidden, not removed, while a preview is shown.
    /// </summary>
    [HideInInspector] public GameObject currentTowerObject;
    [HideInInspector] public GameObject currentTowerProjectile;
    [HideInInspector] public AudioClip currentTowerShot;
    [HideInInspector] public GameObject currentTowerVFX;
    /// <summary>Preview of the next level's model while an upgrade icon is selected.</summary>
    [HideInInspector] public GameObject towerObjectAfterUpdate;

    /// <summary>
    /// The spot this tower stands on. On sale its hasTower flag is reset before the reference is
    /// dropped.
    /// </summary>
    protected TowerPlacement towerSpot;
    private TowerRange towerRange;
    private Coroutine currentStunCoroutine;

    protected virtual void Awake()
    {
        // The search includes inactive children, so a range object disabled in the prefab is still
        // found.
        towerRange = GetComponentInChildren<TowerRange>(true);
        if (towerInterface == null)
        {
            towerInterface = GetComponentInChildren<TowerInterface>(true);
        }
    }

    protected virtual void OnDisable()
    {
        // Unity ends coroutines when an object is disabled, so StunPeriod would never clear the
        // flag. The flag and the other per-life state are reset by hand for pooled reuse.
        if (currentStunCoroutine != null)
        {
            StopCoroutine(currentStunCoroutine);
            currentStunCoroutine = null;
        }
        m_towerStuned = false;
        readyToShoot = true;
        targetAcquired = false;
        // Bosses stop treating the tower as a target as soon as it is disabled.
        IsValidTarget = false;
    }

    /// <summary>Called by the build spot after spawning: level 1, model, research bonuses, and the menu placed at the spot's menu, closed.</summary>
    public virtual void SetReady(TowerPlacement _towerSpot, float _interfaceX, float _interfaceY, bool _descriptionBoxRight)
    {
        towerSpot = _towerSpot;

        // A pooled tower can carry a previous life's level, points, skills and modifiers, so all
        // of them are reset before any stats are applied.
        lvl = 1;
        lvl4Type = Lvl4Type.None;
        skillType = Lvl4SkillType.None;
        currentSkillpoints = 0;
        currentSkillpoints2 = 0;
        currentSkillpoints3 = 0;
        RemoveAcquiredSkills();
        modifierDamage = 0;
        modifierRange = 0;
        modifierAttackFrequency = 0;
        bonusCritChance = 0f;
        bonusCritDamage = 0;

        // The stats are set first so that the research bonuses from CheckTowerLevelAndUpgrade land
        // on the fresh level-1 values.
        SetLevelStats(GetTemplateStats(1, Lvl4Type.None));
        // The build price is the tower's starting value and the base of the later sell refund.
        currentTowerValue = stats.price;
        ChangeModel();
        CheckTowerLevelAndUpgrade();

        if (towerRange != null)
        {
            towerRange.SetReady(this);
        }

        readyToShoot = true;
        IsValidTarget = true;

        if (towerInterface != null)
        {
            // Only x and y are replaced, so the menu keeps its own depth.
            Vector3 interfacePosition = towerInterface.transform.position;
            interfacePosition.x = _interfaceX;
            interfacePosition.y = _interfaceY;
            towerInterface.transform.position = interfacePosition;
            towerInterface.SetReady(this, _descriptionBoxRight);
            // The menu is set up while inactive, so it first appears on a tap.
            towerInterface.gameObject.SetActive(false);
        }
        if (visibleRadiusObject != null)
        {
            visibleRadiusObject.SetActive(false);
        }
    }

    #region Actions
    public void DoAction()
    {
        // Only readyToShoot gates the shot. The stun flag is not looked at here.
        if (readyToShoot)
        {
            Shoot();
        }
    }

    public virtual void Shoot()
    {
    }

    /// <summary>A later stun replaces the running one.</summary>
    public void StunTower(float duration)
    {
        // StartCoroutine cannot run on an inactive object, so a stun on a disabled tower is
        // ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (currentStunCoroutine != null)
        {
            // Ending the old stun first means the new duration counts from now. After 1 s of a 3 s
            // stun, a new 1 s stun ends at 2 s, not 3 s.
            StopCoroutine(currentStunCoroutine);
        }
        currentStunCoroutine = StartCoroutine(StunPeriod(duration));
    }

    private IEnumerator StunPeriod(float duration)
    {
        m_towerStuned = true;
        yield return new WaitForSecondsTimeManager(duration);
        m_towerStuned = false;
        currentStunCoroutine = null;
    }
    #endregion

    #region Stats and modifiers
    /// <summary>Template stats of level 1 to 3, or 4 with its branch; null otherwise.</summary>
    private TowerStats GetTemplateStats(int level, Lvl4Type branch)
    {
        // The dictionary indexer throws if Type has no entry. TemplateHolder registers all four
        // tower types, though an entry can be null.
        TowerTemplate template = TemplateHolder.instance.towerTemplateDict[Type];
        switch (level)
        {
            case 1:
                return template.level1Stats;
            case 2:
                return template.level2Stats;
            case 3:
                return template.level3Stats;
            case 4:
                if (branch == Lvl4Type.A)
                {
                    return template.lvl4StatsA;
                }
                if (branch == Lvl4Type.B)
                {
                    return template.lvl4StatsB;
                }
                // Level 4 without a branch has no stats.
                return null;
            default:
                return null;
        }
    }

    private void SetLevelStats(TowerStats levelStats)
    {
        // A null levelStats, such as level 4 with no branch, cannot be copied. Callers pass levels
        // 1 to 3, or 4 with A or B.
        stats = levelStats.Copy();
        storedBullets = stats.gunTower.bullets;
        // The magazine refills to the new level's bullet count on every level change.
        currentBulletsInTower = storedBullets;
        storedBurstShotDelay = stats.burstShotDelay;
        storedProjectileSpeed = stats.projectileSpeed;
        // Reapplies the accumulated modifiers and crit bonuses to the new base values.
        CalculateEffectiveStats();
    }

    /// <summary>Damage gets the modifier as a percent on top; attack frequency is a delay, so +25 turns 2 s into 1.5 s.</summary>
    private void CalculateEffectiveStats()
    {
        // Example: damageLow 40 with modifierDamage 25 gives 40 + PercentOf(40, 25) = 40 + 10 =
        // 50.
        effectiveDamage.damageLow = stats.damage.damageLow + PercentOf(stats.damage.damageLow, modifierDamage);
        effectiveDamage.damageHigh = stats.damage.damageHigh + PercentOf(stats.damage.damageHigh, modifierDamage);
        effectiveDamage.damageAOELow = stats.damage.damageAOELow + PercentOf(stats.damage.damageAOELow, modifierDamage);
        effectiveDamage.damageAOEHigh = stats.damage.damageAOEHigh + PercentOf(stats.damage.damageAOEHigh, modifierDamage);
        // Radius, alliance and the void flag are copied unscaled.
        effectiveDamage.AOERadius = stats.damage.AOERadius;
        effectiveDamage.critChance = stats.damage.critChance + bonusCritChance;
        effectiveDamage.critDamage = stats.damage.critDamage + bonusCritDamage;
        effectiveDamage.alliance = stats.damage.alliance;
        effectiveDamage.isVoid = stats.damage.isVoid;
        CalculateAttackFrequency();
        CalculateRange();
    }

    private static int PercentOf(int value, int percent)
    {
        // value / 100f is float division, so small bases still count. PercentOf(7, 50) is about
        // 3.5, which rounds to 4. A negative percent gives a negative part.
        return (int)Math.Round((double)(value / 100f) * percent);
    }

    private void CalculateAttackFrequency()
    {
        // Example: delay 2 with +25 gives 2 - 0.5 = 1.5. A modifier of 100 or more brings the
        // delay to zero or below.
        effectiveAttackFrequency = stats.attackFrequency - stats.attackFrequency / 100f * modifierAttackFrequency;
    }

    private void CalculateRange()
    {
        effectiveRange = RangeWithModifier(stats.range);
        if (towerRange != null)
        {
            // The trigger radius gets the same value as the shown circle, so detection matches
            // what the player sees.
            SphereCollider rangeCollider = towerRange.GetComponent<SphereCollider>();
            if (rangeCollider != null)
            {
                rangeCollider.radius = effectiveRange;
            }
        }
        ShowRadius(effectiveRange);
    }

    private float RangeWithModifier(float range)
    {
        // Same percent rule as damage but without rounding. Range 5 with +20 gives 6.
        return range + range / 100f * modifierRange;
    }

    /// <summary>Added on top of the current damage, so a tower's own scaling (research, Massacre) stays.</summary>
    public void AddToModifierDamage(int amount)
    {
        // The total still grows, so a later level change reapplies every modifier in full through
        // CalculateEffectiveStats.
        modifierDamage += amount;
        // Only the new amount is applied, measured against the base stats rather than the current
        // effective value. Two +10 steps on base 40 each add 4.
        effectiveDamage.damageLow += PercentOf(stats.damage.damageLow, amount);
        effectiveDamage.damageHigh += PercentOf(stats.damage.damageHigh, amount);
        effectiveDamage.damageAOELow += PercentOf(stats.damage.damageAOELow, amount);
        effectiveDamage.damageAOEHigh += PercentOf(stats.damage.damageAOEHigh, amount);
    }

    public void AddToModifierDamage(float floatAmount)
    {
        // Float amounts are rounded to whole percents. Mathf.RoundToInt rounds halves to even, so
        // 2.5 becomes 2.
        AddToModifierDamage(Mathf.RoundToInt(floatAmount));
    }

    public void AddToModifierRange(int amount)
    {
        // Range and delay are rebuilt from the running total, unlike damage, which is patched in
        // place.
        modifierRange += amount;
        CalculateRange();
    }

    public void AddToModifierRange(float floatAmount)
    {
        AddToModifierRange(Mathf.RoundToInt(floatAmount));
    }

    public void AddToModifierAttackFrequency(int amount)
    {
        modifierAttackFrequency += amount;
        CalculateAttackFrequency();
    }

    public void AddToModifierAttackFrequency(float floatAmount)
    {
        AddToModifierAttackFrequency(Mathf.RoundToInt(floatAmount));
    }

    /// <summary>Percent points on top of the level's crit chance, kept across level changes.</summary>
    public void AddToEffectiveCritChance(float amount)
    {
        // The bonus is stored as well as applied, so it survives the recalculation on level
        // changes.
        bonusCritChance += amount;
        effectiveDamage.critChance += amount;
    }

    public void AddToEffectiveCritDamage(int amount)
    {
        bonusCritDamage += amount;
        effectiveDamage.critDamage += amount;
    }

    /// <summary>Adds the research bonuses of the current level.</summary>
    public virtual void CheckTowerLevelAndUpgrade()
    {
    }

    /// <summary>Takes back what CheckTowerLevelAndUpgrade added, before the level changes.</summary>
    public virtual void RemoveTowerUpgrades()
    {
    }
    #endregion

    #region Levels and models
    public virtual void DoBasicUpgrade()
    {
        // Level 3 is the last basic level. Moving on from it goes through DoLvl4Upgrade.
        if (lvl >= 3)
        {
            return;
        }
        // The old level's research bonuses come off while lvl still names that level, and are
        // added again for the new one.
        RemoveTowerUpgrades();
        lvl++;
        SetLevelStats(GetTemplateStats(lvl, Lvl4Type.None));
        ChangeModel();
        CheckTowerLevelAndUpgrade();
    }

    public virtual void DoLvl4Upgrade(Lvl4Type lvl4)
    {
        // Only a level-3 tower can branch, and only into A or B.
        if (lvl != 3 || (lvl4 != Lvl4Type.A && lvl4 != Lvl4Type.B))
        {
            return;
        }
        RemoveTowerUpgrades();
        lvl = 4;
        lvl4Type = lvl4;
        SetLevelStats(GetTemplateStats(lvl, lvl4));
        // The branch is passed explicitly, since the parameterless ChangeModel would ignore it.
        ChangeModel(lvl4);
        CheckTowerLevelAndUpgrade();
    }

    /// <summary>Adds a skill point; the first one puts the skill object under the tower and calls its SetReady(tower).</summary>
    public virtual void UpgradeTowerSkill(TowerSkillNumber skillNumber)
    {
        switch (skillNumber)
        {
            case TowerSkillNumber.Skill1:
                currentSkillpoints++;
                break;
            case TowerSkillNumber.Skill2:
                currentSkillpoints2++;
                break;
            case TowerSkillNumber.Skill3:
                currentSkillpoints3++;
                break;
        }

        // Massacre takes precedence, as the gun tower runs its barrage only while skillType says so.
        Lvl4SkillType lvl4Skill = GetLvl4SkillType(TowerSkillFunctions.GetTowerSkillType(Type, lvl4Type, skillNumber));
        // Example: skillType is Voidfire and a Massacre point arrives, so it becomes Massacre. A
        // later Voidfire point leaves it Massacre.
        if (lvl4Skill == Lvl4SkillType.Massacre || (lvl4Skill != Lvl4SkillType.None && skillType == Lvl4SkillType.None))
        {
            skillType = lvl4Skill;
        }

        // Later points only raise the count, because the first point already spawned the skill's
        // object.
        if (acquiredSkills.ContainsKey(skillNumber))
        {
            return;
        }
        GameObject[] skillPrefabs = lvl4Type == Lvl4Type.B ? lvl4BSkillPrefabs : lvl4ASkillPrefabs;
        int index = (int)skillNumber;
        // A skill with no prefab still gets its points and skillType, just no object.
        if (skillPrefabs == null || index >= skillPrefabs.Length || skillPrefabs[index] == null)
        {
            return;
        }
        GameObject skill = PoolingManager.spawn(skillPrefabs[index], transform.position, transform.rotation);
        // Parented with its world position kept, so it moves with the tower.
        skill.transform.SetParent(transform, true);
        acquiredSkills.Add(skillNumber, skill);
        // BroadcastMessage calls SetReady on the skill object and all its children.
        // DontRequireReceiver lets objects without SetReady pass silently.
        skill.BroadcastMessage("SetReady", this, SendMessageOptions.DontRequireReceiver);
    }

    private static Lvl4SkillType GetLvl4SkillType(TowerSkillType towerSkillType)
    {
        switch (towerSkillType)
        {
            case TowerSkillType.Massacre:
                return Lvl4SkillType.Massacre;
            case TowerSkillType.VoidfireMunition:
                return Lvl4SkillType.Voidfire;
            default:
                return Lvl4SkillType.None;
        }
    }

    private void RemoveAcquiredSkills()
    {
        foreach (GameObject skill in acquiredSkills.Values)
        {
            // Each skill object goes back to the pool, then the dictionary is emptied so the next
            // first point spawns anew.
            PoolingManager.despawn(skill);
        }
        acquiredSkills.Clear();
    }

    private int GetSkillPoints(TowerSkillNumber skillNumber)
    {
        switch (skillNumber)
        {
            case TowerSkillNumber.Skill1:
                return currentSkillpoints;
            case TowerSkillNumber.Skill2:
                return currentSkillpoints2;
            default:
                // Skill3 and any other value fall through to the third counter.
                return currentSkillpoints3;
        }
    }

    private LevelSetup GetLevelSetup(int level, Lvl4Type branch)
    {
        // Example: level 2 gives index 1, level 4 with B gives 4, and level 4 with None or A gives
        // 3.
        int index = level <= 3 ? level - 1 : (branch == Lvl4Type.B ? 4 : 3);
        // A missing array or an out-of-range index gives null, which SetModel and the preview
        // treat as no model.
        if (levelSetups == null || index < 0 || index >= levelSetups.Length)
        {
            return null;
        }
        return levelSetups[index];
    }

    protected virtual void ChangeModel()
    {
        // No branch is passed, so at level 4 this falls to the A setup. Branch models go through
        // the overload.
        SetModel(GetLevelSetup(lvl, Lvl4Type.None));
    }

    public virtual void ChangeModel(Lvl4Type lvl4)
    {
        SetModel(GetLevelSetup(4, lvl4));
    }

    private void SetModel(LevelSetup setup)
    {
        // Any preview is cleared first, so the current model is shown again and then despawned
        // rather than left hidden.
        DontShowNextModel();
        if (currentTowerObject != null)
        {
            PoolingManager.despawn(currentTowerObject);
            currentTowerObject = null;
        }
        // With no setup, the tower shows no model and keeps its previous projectile, shot and VFX.
        if (setup == null)
        {
            return;
        }
        if (setup.model != null)
        {
            currentTowerObject = PoolingManager.spawn(setup.model, transform.position, transform.rotation);
            currentTowerObject.transform.SetParent(transform, true);
        }
        currentTowerProjectile = setup.projectile;
        currentTowerShot = setup.shot;
        currentTowerVFX = setup.vfx;
    }

    /// <summary>Previews the model of the level after currentLvl (1 or 2).</summary>
    public void ShowNextModel(int currentLvl)
    {
        // Level 3 has no basic next level. Branch previews use the Lvl4Type overload.
        if (currentLvl >= 3)
        {
            return;
        }
        ShowPreviewModel(GetLevelSetup(currentLvl + 1, Lvl4Type.None));
    }

    public void ShowNextModel(Lvl4Type lvl4)
    {
        ShowPreviewModel(GetLevelSetup(4, lvl4));
    }

    private void ShowPreviewModel(LevelSetup setup)
    {
        // Only one preview exists at a time: the last one is removed and the current model shown
        // before a new one spawns.
        DontShowNextModel();
        if (setup == null || setup.model == null)
        {
            return;
        }
        towerObjectAfterUpdate = PoolingManager.spawn(setup.model, transform.position, transform.rotation);
        towerObjectAfterUpdate.transform.SetParent(transform, true);
        if (currentTowerObject != null)
        {
            // The current model is hidden, not despawned, so DontShowNextModel can bring it back.
            currentTowerObject.SetActive(false);
        }
    }

    public void DontShowNextModel()
    {
        if (towerObjectAfterUpdate != null)
        {
            PoolingManager.despawn(towerObjectAfterUpdate, false);
            towerObjectAfterUpdate = null;
        }
        if (currentTowerObject != null)
        {
            currentTowerObject.SetActive(true);
        }
    }

    /// <summary>Shows the radius the tower would have at that level.</summary>
    public void UpdatePreviewRadius(int level, Lvl4Type lvl4)
    {
        // Takes the template range plus the current modifierRange, the same rule the upgrade
        // itself would apply.
        TowerStats levelStats = GetTemplateStats(level, lvl4);
        if (levelStats == null)
        {
            return;
        }
        ShowRadius(RangeWithModifier(levelStats.range));
    }

    public void SetUpdatePreviewRadiusBack()
    {
        ShowRadius(effectiveRange);
    }

    /// <summary>The radius object is a circle of diameter 1.</summary>
    private void ShowRadius(float range)
    {
        if (visibleRadiusObject != null)
        {
            // Example: range 3 gives a scale of 6, the circle's diameter.
            visibleRadiusObject.transform.localScale = Vector3.one * (range * 2f);
        }
    }
    #endregion

    #region Interface
    /// <summary>A tap opens the menu on the panel of the tower's level and shows its radius.</summary>
    public void Clicked()
    {
        // A tower with no menu ignores taps.
        if (towerInterface == null)
        {
            return;
        }
        towerInterface.gameObject.SetActive(true);
        if (visibleRadiusObject != null)
        {
            visibleRadiusObject.SetActive(true);
        }
        UpdateInterface();
    }

    public void Deselect()
    {
        // With a menu, TowerInterface closes it and comes back to DeactivateInterface. Without
        // one, the radius is hidden here directly.
        if (towerInterface != null)
        {
            towerInterface.DeactivateInterface();
        }
        else
        {
            DeactivateInterface();
        }
    }

    /// <summary>Closes the menu (TowerInterface.DeactivateInterface calls it after clearing the previews).</summary>
    public void DeactivateInterface()
    {
        if (towerInterface != null)
        {
            towerInterface.DeselectIcon();
            towerInterface.gameObject.SetActive(false);
        }
        if (visibleRadiusObject != null)
        {
            visibleRadiusObject.SetActive(false);
        }
    }

    /// <summary>Basic panel up to level 2, branches at 3, skills at 4; the selection is cleared, so each action takes two taps.</summary>
    private void UpdateInterface()
    {
        // Clears any selected icon, preview model and preview radius left from before, so the
        // panel starts fresh.
        towerInterface.DeselectIcon();
        DontShowNextModel();
        SetUpdatePreviewRadiusBack();
        if (lvl < 3)
        {
            towerInterface.SwitchInterface(InterfaceLvl.Basic);
        }
        else if (lvl == 3)
        {
            towerInterface.SwitchInterface(InterfaceLvl.Lvl4Interface);
        }
        else
        {
            towerInterface.SwitchInterface(InterfaceLvl.Lvl4ASkillInterface);
            ShowSkillPoints();
        }
        // Runs after the panel switch, so the max-level lock applies to the panel now shown.
        CheckIfMaxLvl();
        towerInterface.SetupUpgradeCost();
        towerInterface.SetupSellCost();
    }

    /// <summary>One lit dot per point: A dots for skill 1, B dots for skill 2.</summary>
    private void ShowSkillPoints()
    {
        // All dots are cleared first, so a count that went down shows correctly.
        towerInterface.DisableSkillPointImageColor();
        // Example: two points on skill 1 light dots 0 and 1 of the A set.
        for (int i = 0; i < currentSkillpoints; i++)
        {
            towerInterface.SkillPointImageColor(i, towerInterface.point1A, towerInterface.point2A, towerInterface.point3A);
        }
        for (int i = 0; i < currentSkillpoints2; i++)
        {
            towerInterface.SkillPointImageColor(i, towerInterface.point1B, towerInterface.point2B, towerInterface.point3B);
        }
        if (currentSkillpoints >= GlobalFunctions.TemplateLoader.maxSkillPoints)
        {
            towerInterface.MaxSkillLevel(towerInterface.skill1);
        }
        if (currentSkillpoints2 >= GlobalFunctions.TemplateLoader.maxSkillPoints)
        {
            towerInterface.MaxSkillLevel(towerInterface.skill2);
        }
    }

    private TowerAllowedSetting GetTowerSettings()
    {
        LevelSettings levelSettings = GameGlobals.levelSession.LevelSettings;
        // Indexed by the current difficulty, then by the tower type's int value, so each settings
        // array follows TowerType's order.
        return levelSettings.m_difficult[(int)levelSettings.m_currentDifficult].m_towerSettings[(int)Type];
    }

    /// <summary>Locks the next upgrade in the menu when the level allows no higher tower level.</summary>
    public void CheckIfMaxLvl()
    {
        if (towerInterface != null && lvl >= GetTowerSettings().MaxTowerLevel)
        {
            towerInterface.MaxTowerLevelReached();
        }
    }

    public int GetNumberOfSkills(Lvl4Type lvl4)
    {
        int count = 0;
        // Counts the skill numbers that map to a real skill for this tower type and branch.
        foreach (TowerSkillNumber skillNumber in Enum.GetValues(typeof(TowerSkillNumber)))
        {
            if (TowerSkillFunctions.GetTowerSkillType(Type, lvl4, skillNumber) != TowerSkillType.None)
            {
                count++;
            }
        }
        return count;
    }

    public int GetSkillPrice(TowerSkillNumber skillNumber)
    {
        int points = GetSkillPoints(skillNumber);
        // Example with prices 150, 200, 250: 0 points costs 150, 2 points costs 250, and 3 or more
        // is clamped to 250.
        return skillPointPrices[Mathf.Clamp(points, 0, skillPointPrices.Length - 1)];
    }

    public bool EnoughMoneyToUpgradeSkill(TowerSkillNumber skillNumber)
    {
        // The cap is checked with the energy, so a maxed skill reports false however much energy
        // there is.
        return GetSkillPoints(skillNumber) < GlobalFunctions.TemplateLoader.maxSkillPoints &&
            GameController.instance.energy >= GetSkillPrice(skillNumber);
    }

    private bool IsSkillAllowed(TowerSkillNumber skillNumber)
    {
        TowerSkillNumbers allowedSkills = GetTowerSettings().TowerSkills;
        switch (skillNumber)
        {
            case TowerSkillNumber.Skill1:
                return allowedSkills.Skill1;
            case TowerSkillNumber.Skill2:
                return allowedSkills.Skill2;
            default:
                return allowedSkills.Skill3;
        }
    }

    private void SpendEnergy(int price)
    {
        // Energy goes down and currentTowerValue up by the same price, so the sell refund grows
        // with every purchase.
        GameController.instance.energy -= price;
        GameController.instance.UpdateEnergyText();
        currentTowerValue += price;
    }

    public void TryToUpgradeBasic()
    {
        // Blocked at level 3 and at the level's own cap, whichever comes first.
        if (lvl >= 3 || lvl >= GetTowerSettings().MaxTowerLevel)
        {
            return;
        }
        if (!GlobalFunctions.Calc.EnoughMoneyToUpgrade(Type, lvl))
        {
            return;
        }
        // The price is looked up at the current lvl, before DoBasicUpgrade raises it.
        SpendEnergy(GlobalFunctions.Calc.GetTowerPrice(Type, lvl, Lvl4Type.None));
        DoBasicUpgrade();
        UpdateInterface();
    }

    public void TryToUpgradeLvl4(Lvl4Type lvl4)
    {
        if (lvl != 3 || (lvl4 != Lvl4Type.A && lvl4 != Lvl4Type.B))
        {
            return;
        }
        TowerAllowedSetting settings = GetTowerSettings();
        // The branch must be allowed by the level: the cap has to reach 4 and TowerSpec must share
        // a bit with the chosen branch.
        if (settings.MaxTowerLevel < 4 || (settings.TowerSpec & lvl4) == 0)
        {
            return;
        }
        if (!GlobalFunctions.Calc.EnoughMoneyToUpgradeLvl4(Type, lvl4))
        {
            return;
        }
        SpendEnergy(GlobalFunctions.Calc.GetTowerPrice(Type, lvl, lvl4));
        DoLvl4Upgrade(lvl4);
        UpdateInterface();
    }

    public void TryToUpgradeSkill(TowerSkillNumber skillNumber)
    {
        // Only a level-4 tower can buy skills, and only numbers that map to a skill of its branch.
        if (lvl != 4 || TowerSkillFunctions.GetTowerSkillType(Type, lvl4Type, skillNumber) == TowerSkillType.None)
        {
            return;
        }
        if (!IsSkillAllowed(skillNumber) || !EnoughMoneyToUpgradeSkill(skillNumber))
        {
            return;
        }
        SpendEnergy(GetSkillPrice(skillNumber));
        UpgradeTowerSkill(skillNumber);
        UpdateInterface();
    }

    public virtual void SellTower()
    {
        // Calc works out the refund from the total spent: the build price plus every upgrade and
        // skill point.
        GameController.instance.energy += GlobalFunctions.Calc.GetSellPrice(currentTowerValue);
        GameController.instance.UpdateEnergyText();

        if (towerInterface != null && towerInterface.vfxTowerSell != null)
        {
            PoolingManager.spawn(towerInterface.vfxTowerSell, transform.position, Quaternion.identity);
        }
        // Preview, menu and skill objects are cleared before the tower despawns, so none of them
        // is left behind.
        DontShowNextModel();
        DeactivateInterface();
        RemoveAcquiredSkills();
        IsValidTarget = false;

        if (towerSpot != null)
        {
            // The spot is marked free and its stickWithHead object shown again, so it can be built
            // on.
            towerSpot.hasTower = false;
            towerSpot.stickWithHead.SetActive(true);
            towerSpot = null;
        }
        PoolingManager.despawn(gameObject);
    }
    #endregion
}
