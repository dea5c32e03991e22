/*
 * Holds the shared combat behaviour of a unit: base stats plus whole-number percentage modifiers
 * are folded into effective stats, which drive health, regeneration, range, damage and animation
 * speed. Unity calls Awake, then Start, which computes effective stats before building the pooled
 * health bar and running OnSpawn; later re-enables run OnSpawn from OnEnable, and OnDisable resets
 * state and stops every timed-effect coroutine so a pooled unit comes back fresh. Damage enters
 * through TakeHitAndCheckIfKilled, which lowers life and then either runs the kill path or
 * restarts the post-hit regeneration cooldown. Stun, slow and vulnerability each keep one
 * coroutine handle, so a new call replaces a running effect instead of stacking. Target search
 * calls virtual state hooks that are empty here.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Subclasses override the empty virtual hooks (state setters, RemoveAsTarget, OnDeathEffect,
/// CheckForMeleeTargets); this base class only calls them.
/// </summary>
public class UnitBase : MonoBehaviour
{
    /// <summary>
    /// Invoked by AttackMelee just before a melee hit is applied, and only when a handler has been
    /// assigned.
    /// </summary>
    public delegate void AttackMeleeCallback();

    /// <summary>
    /// Invoked by AttackShoot just before FireBullet, and only when a handler has been assigned.
    /// </summary>
    public delegate void AttackShootingCallback();

    /// <summary>
    /// Base multiplier for animator speed; modifierSpeed percent is added to it, so speedMod 1 with
    /// modifierSpeed 20 gives a factor of 1.2.
    /// </summary>
    public float speedMod = 1;
    /// <summary>
    /// Used as a fraction of health per regen tick in CoolDownBetweenSingleRegen and as a
    /// percentage in effectiveRegen; PurgeModifiers sets it to 0, after which every tick rounds to
    /// 0 health.
    /// </summary>
    public float modifierRegen = .1f;
    /// <summary>
    /// Cleared when a regen tick is scheduled and set again when that tick's coroutine finishes, so
    /// at most one tick is pending at a time.
    /// </summary>
    private bool regenerationReady = true;
    /// <summary>
    /// Base seconds for RegenerationCoolDownAfterHit; modifierRegenCooldown shortens it into
    /// effectiveRegenCooldown.
    /// </summary>
    public float regenCoolDownAfterHitTime = 3;
    public List<GameObject> swooshes = new List<GameObject>();
    /// <summary>
    /// Per-unit time scale kept within 0..10 by SetUnitTime; 0 while stunned, below 1 while slowed,
    /// and multiplied into animator speed.
    /// </summary>
    [HideInInspector]
    public float timeModifier = 1;
    public AttackMeleeCallback attackMeleeCallback;

    public AttackShootingCallback attackShootingCallback;

    /// <summary>
    /// Base values; every effective field is derived from these and the modifier fields in
    /// CalculateAllEffectiveStats.
    /// </summary>
    public UnitStats stats;
    private Damage dam;

    /// <summary>
    /// Added to the default spawn position of the health bar in CreateHealthbar.
    /// </summary>
    public Vector3 m_healthBarOffset;

    public UnitStats Stats
    {
        get { return stats; }
        set { stats = value; }
    }

    public Damage Dam
    {
        get { return dam; }
        set { dam = value; }
    }

    /// <summary>
    /// Needs the object active in the hierarchy and life not negative; life exactly 0 still passes
    /// here, while CheckIfUnitIsKilled treats 0 as a kill. OnDisable makes this false by
    /// deactivation.
    /// </summary>
    public bool IsAlive
    {
        get { return gameObject.activeInHierarchy && !(life < 0); }
    }

    public float TimeModifier
    {
        get { return timeModifier; }
    }

    //modifiers effecting baseStats
    protected int modifierDamage;
    protected int modifierRange;
    protected int modifierAttackFrequency;
    /// <summary>
    /// Percentage added to stats.maxHealth in CalculateAllEffectiveStats; unlike the other
    /// modifiers it is public.
    /// </summary>
    public int modifierMaxHealth;
    protected int modifierArmor;
    protected int modifierVoidRes;
    protected int modifierCritChance;
    protected int modifierCritDamage;
    protected int modifierSpeed;
    protected int modifierRegenCooldown;

    //effective UnitStats
    public float effectiveRange;
    public float effectiveAttackFrequency;
    /// <summary>
    /// Upper bound that Update clamps life to every frame.
    /// </summary>
    public int effectiveMaxHealth;
    public int effectiveArmor;
    public int EffectiveVoidRes;
    public float EffectiveSpeed;
    public Damage effectiveDamage;
    public float effectiveRegenCooldown;
    public float effectiveRegen;

    [HideInInspector] public UnitBuffManager buffManager;
    public UnitState state;
    /// <summary>
    /// Current health: lowered by hits, raised by SetLife (which adds), clamped to
    /// effectiveMaxHealth in Update and set to 0 on disable.
    /// </summary>
    public int life;
    /// <summary>
    /// Fraction of max health shown by the green bar, between 0 and 1 while life stays in range.
    /// </summary>
    private float healthToLife;
    /// <summary>
    /// Chooses the regen formula: heroes regain a share of max health per tick, other units a share
    /// of their missing health.
    /// </summary>
    protected bool isHero;
    /// <summary>
    /// Starts false and in this class is set true only when RegenerationCoolDownAfterHit finishes,
    /// so a unit does not regenerate until it has survived a hit and waited out the cooldown.
    /// </summary>
    public bool regenerationAllowed = false;

    [HideInInspector] public UnitBase shootingTarget;
    /// <summary>
    /// In this class only OnDisable sets readyToShoot true, and neither readyToHitMelee nor
    /// readyToHeal is set true here; AttackShoot and AttackMelee consume the flags.
    /// </summary>
    [HideInInspector] public bool readyToShoot = false;
    [HideInInspector] public bool readyToHitMelee = false;
    [HideInInspector] public bool readyToHeal = false;

    public GameObject healthbarPrefab;

    private GameObject greenBar;
    public GameObject modelObject;
    public GameObject bloodDecal;
    public GameObject goreVFX;
    public GameObject shootingRangeObject;
    /// <summary>
    /// Null when shootingRangeObject is unset or lacks a UnitRange; SetRange then does nothing and
    /// the target searches find nothing.
    /// </summary>
    [HideInInspector] [CanBeNull] public UnitRange shootingRange;
    public GameObject bulletObject;
    public GameObject bulletSpawnPoint;
    public float m_healbarObjectHideDelay = 1f;
    /// <summary>
    /// Starts at MaxValue, is reset to 0 by each hit, and grows by game-scaled time only while the
    /// bar is visible.
    /// </summary>
    private float m_healbarObjectHideDelayCounter = float.MaxValue;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public Shield_Buff shieldBuff;
    private GameObject m_healthbarObject;
    public GameObject Dust;

    [Header("Combat Sounds")]
    public AudioClip attackSoundMelee;

    public AudioClip attackSoundShoot;
    public GameObject audioPrefab;

    [Header("Healing")]
    public GameObject BuffVFX;


    /// <summary>
    /// Lets OnEnable skip the first enable, which comes before Start has computed stats and built
    /// the health bar; Start runs OnSpawn itself.
    /// </summary>
    private bool onSpawnFromStartCalled = false;

    /// <summary>
    /// Each timed effect keeps its running coroutine here so a repeat call can stop the old one and
    /// OnDisable can stop all of them.
    /// </summary>
    private Coroutine currentCoolDownBetweenSingleRegenCoroutine;
    private Coroutine currentRegenerationCoolDownAfterHitCoroutine;
    private Coroutine currentStunPeriodCoroutine;
    public float vulnerabilityAmount;
    private Coroutine currentVulnerabilityPeriodCoroutine;
    private Coroutine currentSlowPeriodCoroutine;

    /// <summary>
    /// Runs before Start; requires modelObject to carry an Animator, and creates the buff manager
    /// that OnDisable later clears.
    /// </summary>
    protected virtual void Awake()
    {
        animator = modelObject.GetComponent<Animator>();
        buffManager = new UnitBuffManager();
        SetUnitTime(1);

        if (shootingRangeObject != null)
        {
            shootingRange = shootingRangeObject.GetComponent<UnitRange>();
        }
    }

    /// <summary>
    /// Effective stats must exist before OnSpawn copies effectiveMaxHealth into life, and the
    /// health bar must exist before OnSpawn scales it.
    /// </summary>
    protected virtual void Start()
    {
        CalculateAllEffectiveStats();
        CreateHealthbar();
        OnSpawn();
        onSpawnFromStartCalled = true;
        // Hidden after OnSpawn so a fresh unit shows no bar until it is hit.
        m_healthbarObject.SetActive(false);
    }

    /// <summary>
    /// Pooled units are re-enabled without Start running again, so respawn setup is repeated here.
    /// </summary>
    private void OnEnable()
    {
        if (onSpawnFromStartCalled)
        {
            OnSpawn();
        }
    }

    /// <summary>
    /// Refills life to effectiveMaxHealth; heal range becomes four times the unit's SphereCollider
    /// radius, so radius 0.5 gives 2. Requires a SphereCollider on the same object.
    /// </summary>
    protected virtual void OnSpawn()
    {
        life = effectiveMaxHealth;
        stats.healRange = GetComponent<SphereCollider>().radius * 4;
        AdjustHealthbar();
        DontShowHealthBar();

    }

    /// <summary>
    /// Returns the unit to a neutral state for pooling: buffs cleared, life 0, target dropped and
    /// ready flags reset.
    /// </summary>
    protected virtual void OnDisable()
    {
        buffManager.RemoveAllBuffs();
        life = 0;
        state = UnitState.Idle;
        shootingTarget = null;
        // Left true so the first AttackShoot after a respawn can fire at once.
        readyToShoot = true;
        readyToHitMelee = false;
        readyToHeal = false;
        regenerationReady = true;
        regenerationAllowed = false;

        // Handles are nulled after stopping so later calls see no running effect.
        if (currentCoolDownBetweenSingleRegenCoroutine != null)
        {
            StopCoroutine(currentCoolDownBetweenSingleRegenCoroutine);
            currentCoolDownBetweenSingleRegenCoroutine = null;
        }

        if (currentRegenerationCoolDownAfterHitCoroutine != null)
        {
            StopCoroutine(currentRegenerationCoolDownAfterHitCoroutine);
            currentRegenerationCoolDownAfterHitCoroutine = null;
        }

        if (currentStunPeriodCoroutine != null)
        {
            StopCoroutine(currentStunPeriodCoroutine);
            currentStunPeriodCoroutine = null;
        }

        if (currentVulnerabilityPeriodCoroutine != null)
        {
            StopCoroutine(currentVulnerabilityPeriodCoroutine);
            currentVulnerabilityPeriodCoroutine = null;
        }

        if (currentSlowPeriodCoroutine != null)
        {
            StopCoroutine(currentSlowPeriodCoroutine);
            currentSlowPeriodCoroutine = null;
        }
        // The stopped coroutines no longer end the stun, slow or vulnerability, so it is done here.
        SetUnitTime(1);
        vulnerabilityAmount = 0;
    }

    /// <summary>
    /// Schedules regen, advances the bar timer and syncs animation speed each frame, then clamps
    /// life: any overshoot from SetLife is cut back and the bar is hidden at full health.
    /// </summary>
    protected virtual void Update()
    {
        RegenerateHealth();
        HealthbarTimeDeActivator();
        AnimationSpeedDependency();
        if (life >= effectiveMaxHealth)
        {
            life = effectiveMaxHealth;
            m_healthbarObject.SetActive(false);
        }
    }
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, stats.healRange);
    }

    /// <summary>
    /// Recomputes animator speed only when it differs by more than 0.01 from the global time scale,
    /// timeModifier or speedMod; the result is their product with the modifierSpeed percent added
    /// to speedMod, e.g. 1 * 0.5 * (1 + 20/100) = 0.6.
    /// </summary>
    protected virtual void AnimationSpeedDependency()
    {
        if (System.Math.Abs(animator.speed - TimeManager.instance.GetSet_ScaleTimeGame) > 0.01f ||
            System.Math.Abs(animator.speed - timeModifier) > 0.01f ||
            System.Math.Abs(animator.speed - speedMod) > 0.01f)
        {
            // Objects with EnemyAI must also have EnemyMove, which is read without a null check; a
            // Frozen enemy gets the extra EnemyMove.AlariFreeze factor.
            if (GetComponent<EnemyAI>() != null)
            {
                if (GetComponent<EnemyMove>().Frozen)
                {
                    animator.speed =
                        TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f) * EnemyMove.AlariFreeze;
                }
                else
                {
                    animator.speed =
                        TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f);
                }
            }
            else
            {
                animator.speed =
                    TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f);
            }
        }
    }

    /// <summary>
    /// Advances the hide-delay counter by game-scaled time only while the bar is visible; hits
    /// reset it to 0.
    /// </summary>
    protected void HealthbarTimeDeActivator()
    {
        if (m_healthbarObject == null)
            return;
        if (m_healthbarObject.activeSelf)
        {
            m_healbarObjectHideDelayCounter += Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
        }
    }

    /// <summary>
    /// Spawns a pooled health bar above the unit, tilted 320 degrees on X and parented with world
    /// position kept so it follows the unit. One object matched by name gets a height of 5 instead
    /// of 3 and is hidden at once. The prefab needs a child named green, whose X scale
    /// AdjustHealthbar sets.
    /// </summary>
    private void CreateHealthbar()
    {
        Vector3 healthbarPos;
        if (gameObject.name == "prefab_enemy_boss_kress")
        {
            healthbarPos = new Vector3(transform.position.x, transform.position.y + 5f, transform.position.z + 0.5f);
            healthbarPos += m_healthBarOffset;
            m_healthbarObject = PoolingManager.spawn(healthbarPrefab, healthbarPos, Quaternion.Euler(320, 0, 0));
            m_healthbarObject.transform.SetParent(gameObject.transform, true);
            greenBar = m_healthbarObject.transform.Find("green").gameObject;
            DontShowHealthBar();
            return;
        }
        healthbarPos = new Vector3(transform.position.x, transform.position.y + 3f, transform.position.z + 0.5f);
        healthbarPos += m_healthBarOffset;
        m_healthbarObject = PoolingManager.spawn(healthbarPrefab, healthbarPos, Quaternion.Euler(320, 0, 0));
        m_healthbarObject.transform.SetParent(gameObject.transform, true);
        greenBar = m_healthbarObject.transform.Find("green").gameObject;
    }

    protected virtual void DontShowHealthBar()
    {
        if (m_healthbarObject == null)
        {
            return;
        }
        m_healthbarObject.SetActive(false);
    }

    /// <summary>
    /// The shield may absorb part or all of the damage first; only a positive remainder shows the
    /// bar, but every hit resets the hide counter and is subtracted from life. Example: 30 damage,
    /// shield returns 10, life 50 becomes 40, then CheckIfUnitIsKilled restarts the regen cooldown.
    /// </summary>
    public virtual void TakeHitAndCheckIfKilled(int damage, HeroBase hero = null)
    {
        int values = damage;
        if (shieldBuff != null)
        {
            values = shieldBuff.Shield(values);
        }

        // The bar is null only until Start has created it.
        if (m_healthbarObject != null)
        {
            if (!m_healthbarObject.activeSelf)


            {
                if (values > 0)
                {
                    m_healthbarObject.SetActive(true);
                }
                m_healbarObjectHideDelayCounter = 0;
            }
            else
            {
                m_healbarObjectHideDelayCounter = 0;
            }
        }
        if (values > 0)
        {
            m_healthbarObject.SetActive(true);
        }

        // Life may fall below zero; IsAlive then reports false.
        life -= values;

        CheckIfUnitIsKilled();

        if (isHero)
        {
            bool alive = IsAlive;
        }
    }

    /// <summary>
    /// Zero or less takes the kill path; otherwise the bar is rescaled and the post-hit regen
    /// cooldown restarts.
    /// </summary>
    public void CheckIfUnitIsKilled()
    {
        if (life <= 0)
        {
            Killed();
        }
        else
        {
            UnitNotKilledAfterHit();
        }
    }

    [ContextMenu("Kill Unit")]
    public virtual void Killed()
    {
        OnDeathEffect();
        RemoveAsTarget();
        if (goreVFX != null)
        {
            var effect = PoolingManager.spawn(goreVFX,
            new Vector3(transform.position.x, 0.5f, transform.position.z),
            Quaternion.identity);
            GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(effect);
        }

        if (bloodDecal != null)
        {
            var effect = PoolingManager.spawn(bloodDecal,
            new Vector3(transform.position.x, 0.1f, transform.position.z),
            Quaternion.identity);
            GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(effect);
        }
    }

    public virtual void OnDeathEffect()
    {
    }

    /// <summary>
    /// Stopping the old cooldown first means every surviving hit restarts the full
    /// effectiveRegenCooldown wait; the IsAlive check keeps StartCoroutine from being called on an
    /// inactive object, where Unity refuses it.
    /// </summary>
    private void UnitNotKilledAfterHit()
    {
        AdjustHealthbar();

        if (currentRegenerationCoolDownAfterHitCoroutine != null)
        {
            StopCoroutine(currentRegenerationCoolDownAfterHitCoroutine);
        }
        if (!IsAlive)
            return;
        currentRegenerationCoolDownAfterHitCoroutine = StartCoroutine(RegenerationCoolDownAfterHit());
    }

    protected virtual void RemoveAsTarget()
    {
    }

    /// <summary>
    /// Scales the green bar's X by life over max: 40 of 50 gives 0.8. With max and life both 0 the
    /// result is NaN and the bar is left unchanged.
    /// </summary>
    public void AdjustHealthbar()
    {
        healthToLife = 1.0f / effectiveMaxHealth * life;
        if (float.IsNaN(healthToLife))
        {
            return;
        }
        greenBar.transform.localScale = new Vector3(healthToLife, greenBar.transform.localScale.y,
        greenBar.transform.localScale.z);
    }

    public int GetLife()
    {
        return life;
    }

    /// <summary>
    /// Adds newLife to life (negative values subtract) and does not clamp; Update clamps to max on
    /// the next frame.
    /// </summary>
    public void SetLife(int newLife)
    {
        life += newLife;
        AdjustHealthbar();
    }

    /// <summary>
    /// Called every frame; when allowed it blocks further scheduling and starts one delayed tick,
    /// so ticks come no faster than one per 0.2 seconds.
    /// </summary>
    public void RegenerateHealth()
    {
        if (CanRegenerateHealth())
        {
            regenerationReady = false;

            if (currentCoolDownBetweenSingleRegenCoroutine != null)
            {
                StopCoroutine(currentCoolDownBetweenSingleRegenCoroutine);
            }
            currentCoolDownBetweenSingleRegenCoroutine = StartCoroutine(CoolDownBetweenSingleRegen());
        }
    }

    /// <summary>
    /// All four must hold: below max, stats allow regen, the post-hit cooldown has finished, and no
    /// tick is pending.
    /// </summary>
    private bool CanRegenerateHealth()
    {
        if (life < effectiveMaxHealth &&
        stats.canRegen &&
        regenerationAllowed &&
        regenerationReady)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// WaitForSeconds follows Time.timeScale. Heroes: max 200 with modifierRegen 0.1 gives
    /// round(200 * 0.1 / 20) = 1 per tick. Others: missing 300 gives round(1.5) = 2, while missing
    /// 100 gives round(0.5) = 0, since RoundToInt rounds halves to even.
    /// </summary>
    private IEnumerator CoolDownBetweenSingleRegen()
    {
        yield return new WaitForSeconds(0.2f);
        if (isHero)
        {
            SetLife(Mathf.RoundToInt(effectiveMaxHealth * modifierRegen / 20));
        }
        else
        {
            int difference = Mathf.RoundToInt(effectiveMaxHealth - life);
            SetLife(Mathf.RoundToInt(difference * modifierRegen / 20));
        }
        regenerationReady = true;
        currentCoolDownBetweenSingleRegenCoroutine = null;
    }



    /// <summary>
    /// Blocks regen for effectiveRegenCooldown, then allows it; the handle is cleared so
    /// UnitNotKilledAfterHit sees nothing running.
    /// </summary>
    private IEnumerator RegenerationCoolDownAfterHit()
    {
        regenerationAllowed = false;
        yield return new WaitForSecondsTimeManager(effectiveRegenCooldown);
        regenerationAllowed = true;
        currentRegenerationCoolDownAfterHitCoroutine = null;
    }

    /// <summary>
    /// A new stun replaces a running one instead of adding to it: the old coroutine stops and the
    /// full new time starts.
    /// </summary>
    public void Stun(float time)
    {
        if (currentStunPeriodCoroutine != null)
        {
            StopCoroutine(currentStunPeriodCoroutine);
        }
        currentStunPeriodCoroutine = StartCoroutine(StunPeriod(time));
    }

    /// <summary>
    /// Freezes the unit's time scale to 0, then sets it to 1, not to any slow value that was active
    /// before.
    /// </summary>
    private IEnumerator StunPeriod(float time)
    {
        SetUnitTime(0);
        yield return new WaitForSecondsTimeManager(time);
        SetUnitTime(1);
        currentStunPeriodCoroutine = null;
    }

    /// <summary>
    /// The latest amount overwrites any earlier one and the timer restarts from the new time.
    /// </summary>
    public void StartVulnerabilityPeriod(float amount, float time)
    {
        vulnerabilityAmount = amount;

        if (currentVulnerabilityPeriodCoroutine != null)
        {
            StopCoroutine(currentVulnerabilityPeriodCoroutine);
        }
        currentVulnerabilityPeriodCoroutine = StartCoroutine(VulnerabilityPeriod(time));
    }

    private IEnumerator VulnerabilityPeriod(float time)
    {
        yield return new WaitForSecondsTimeManager(time);
        vulnerabilityAmount = 0;
        currentVulnerabilityPeriodCoroutine = null;
    }

    /// <summary>
    /// amount is a percent slow: 30 gives a time scale of 1 - 0.3 = 0.7; 150 gives -0.5, which
    /// SetUnitTime clamps to 0.
    /// </summary>
    public void StartSlowPeriod(float amount, float time)
    {
        float slow = 1 - 0.01f * amount;
        SetUnitTime(slow);
        Debug.Log("slow");

        if (currentSlowPeriodCoroutine != null)
        {
            StopCoroutine(currentSlowPeriodCoroutine);
        }
        currentSlowPeriodCoroutine = StartCoroutine(SlowPeriod(time));
    }

    /// <summary>
    /// Sets the scale back to 1 regardless of any other effect active at that moment.
    /// </summary>
    private IEnumerator SlowPeriod(float time)
    {
        yield return new WaitForSecondsTimeManager(time);
        SetUnitTime(1);
        currentSlowPeriodCoroutine = null;
    }

    /// <summary>
    /// Only ranged units take the target; the model turns toward it with the quaternion's x and z
    /// components zeroed, and the shooting state hook runs.
    /// </summary>
    public void GetShootingTarget([NotNull] UnitBase target)
    {
        if (stats.isRanged)
        {
            shootingTarget = target;
            var rotation = Quaternion.LookRotation(shootingTarget.transform.position - transform.position);
            rotation.x = 0;
            rotation.z = 0;
            modelObject.transform.rotation = rotation;
            SetStateShooting();
        }
    }

    /// <summary>
    /// With no live target it searches again and returns without firing; otherwise it fires once
    /// and clears readyToShoot, so later calls do nothing until the flag is set again.
    /// </summary>
    public virtual void AttackShoot()
    {
        if (shootingTarget == null || !shootingTarget.IsAlive)
        {
            CheckForShootingTargets();
            return;
        }

        if (readyToShoot)
        {
            //Play Sound
            if (attackShootingCallback != null)
            {
                attackShootingCallback();
            }

            FireBullet();
            readyToShoot = false;
        }
    }

    /// <summary>
    /// Faces the target, plays the shot sound on one in three calls (Random.Range(1, 4) returns 1,
    /// 2 or 3), spawns the pooled bullet at the spawn point and hands target, effective damage and
    /// shooter to each projectile component it carries.
    /// </summary>
    protected void FireBullet()
    {
        if (shootingTarget != null)
        {
            var rotation = Quaternion.LookRotation(shootingTarget.transform.position - transform.position);
            rotation.x = 0;
            rotation.z = 0;
            modelObject.transform.rotation = rotation;

            //SoundPlayer
            if (attackSoundShoot != null && UnityEngine.Random.Range(1, 4) == 2)
            {
                var soundPrefab = PoolingManager.spawn(audioPrefab);
                AudioSource audioSource = soundPrefab.GetComponent<AudioSource>();
                audioSource.PlayOneShot(attackSoundShoot);
                audioSource.pitch = UnityEngine.Random.Range(1, 4);
                // The pooled audio object is despawned once the clip's length has passed.
                PoolingManager.despawnAfterDelay(soundPrefab, attackSoundShoot.length);
            }

            var bullet = PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.
            transform.rotation);

            if (bullet.GetComponent<bulletShot>() != null)
            {
                bullet.GetComponent<bulletShot>().SetReady(shootingTarget,effectiveDamage, gameObject);
            }
            if(bullet.GetComponent<Beam>() != null)
            {
                bullet.GetComponent<Beam>().SetReady(shootingTarget, effectiveDamage, gameObject);
            }
            if (bullet.GetComponent<LarryShot>() != null)
            {
                bullet.GetComponent<LarryShot>().SetReady(shootingTarget, effectiveDamage, gameObject);
            }
        }
    }

    /// <summary>
    /// With a target it turns to face it and, if readyToHitMelee, runs the callback, sound and
    /// swoosh, consumes the flag and lets DamageCalculator apply effectiveDamage. Without a target
    /// it asks CheckForMeleeTargets and goes idle when that finds nothing.
    /// </summary>
    public virtual void AttackMelee([CanBeNull] UnitBase target)
    {
        if (target != null)
        {
            var rotation = Quaternion.LookRotation(target.transform.position - transform.position);
            rotation.x = 0;
            rotation.z = 0;
            modelObject.transform.rotation = rotation;
            if (readyToHitMelee)
            {
                //Play Sound
                if (attackMeleeCallback != null)
                {
                    attackMeleeCallback();
                }

                //do swoosh in certain units
                DoMeleeSwoosh();
                readyToHitMelee = false;
                DamageCalculator dg = new DamageCalculator(effectiveDamage, target, gameObject);
                dg.CalculateAndGiveDamage();
            }
        }
        else
        {
            if (!CheckForMeleeTargets())
            {
                SetStateIdle();
            }
        }

    }
    /// <summary>
    /// The sound roll runs first, so an empty swoosh list or a null entry skips only the visual; a
    /// chosen swoosh spawns 1.5 above the unit.
    /// </summary>
    private void DoMeleeSwoosh()
    {
        //SoundPlayer
        if (attackSoundMelee != null && UnityEngine.Random.Range(1, 4) == 2)
        {
            var soundPrefab = PoolingManager.spawn(audioPrefab);
            AudioSource audioSource = soundPrefab.GetComponent<AudioSource>();
            audioSource.PlayOneShot(attackSoundMelee);
            audioSource.pitch = UnityEngine.Random.Range(1, 4);
            PoolingManager.despawnAfterDelay(soundPrefab, attackSoundMelee.length);
        }

        if (swooshes == null || swooshes.Count == 0)
        {
            return;
        }
        int randomSwoosh = UnityEngine.Random.Range(0, swooshes.Count);
        if (swooshes[randomSwoosh] == null)
        {
            return;
        }
        Vector3 position = new Vector3(transform.position.x, transform.position.y + 1.5f, transform.position.z);
        PoolingManager.spawn(swooshes[randomSwoosh], position, Quaternion.identity);
    }

    /// <summary>
    /// Searches the opposing layer mask within the range collider's radius and picks the nearest
    /// live UnitBase. Alliances other than Defender and Enemy keep mask 0, so nothing is found.
    /// With no target or no range object the unit is sent toward its destination.
    /// </summary>
    public bool CheckForShootingTargets()
    {
        if (!stats.isRanged)
        {
            return false;
        }
        if (shootingRange != null)
        {
            //overlap sphere
            int mask = 0;
            Collider[] cols;
            switch (stats.alliance)
            {
                case Alliance.Defender:
                    mask = GlobalConstants.enemyLayerMask;
                    break;
                case Alliance.Enemy:
                    mask = GlobalConstants.HeroAndDefenderLayerMask;
                    break;
            }
            cols = Physics.OverlapSphere(transform.position,
            shootingRange.GetComponent<SphereCollider>().radius, mask);
            // OverlapSphere tests collider bounds, so a collider can overlap while its centre lies
            // beyond the radius; the first such entry is overwritten by the last one and the array
            // is shortened by one.
            bool foundOutOfBounds = false;
            for (int i = 0; i < cols.Length; i++)
            {
                var dist = (transform.position - cols[i].transform.position).magnitude;
                if (dist > shootingRange.GetComponent<SphereCollider>().radius)
                {
                    cols[i] = cols[cols.Length - 1];
                    foundOutOfBounds = true;
                    break; //outofbounds
                }
            }
            if (foundOutOfBounds && cols.Length - 1 >= 0)
            {
                System.Array.Resize(ref cols, cols.Length - 1); //delete outofbounds
            }
            if (cols != null)
            {
                UnitBase closestEnemy = null;
                float closestEnemyDistance = 0.0f;
                // counter2 stays 1 until the first live unit is taken, so that unit seeds the
                // closest distance; later units replace it only when strictly nearer.
                int counter2 = 1;
                for (int count = cols.Length, i = 0; i < count; i++)
                {
                    UnitBase newTarget = cols[i].GetComponent<UnitBase>();
                    if (newTarget == null)
                    {
                        continue;
                    }
                    if (newTarget.IsAlive)
                    {
                        if (counter2 == 1)
                        {
                            closestEnemyDistance = Vector3.Distance(newTarget.transform.position, transform.position);
                            closestEnemy = newTarget;
                        }
                        else if (Vector3.Distance(newTarget.transform.position, transform.position) < closestEnemyDistance)
                        {
                            closestEnemyDistance = Vector3.Distance(newTarget.transform.position, transform.position);
                            closestEnemy = newTarget;
                        }
                        counter2++;
                    }
                }

                if (closestEnemy != null)
                {
                    GetShootingTarget(closestEnemy);
                    SetStateShooting();
                    return true;
                }
            }
        }
        SetStateMovingToDestination();
        return false;
    }

    /// <summary>
    /// Same nearest-live-target search without trimming far colliders, but enters the special
    /// shooting state; on failure only Enemy units switch to waiting, others keep their state.
    /// </summary>
    public bool CheckForSpezialShootingTargets()
    {
        if (!stats.isRanged)
        {
            return false;
        }
        if (shootingRange != null)
        {
            //overlap sphere
            int mask = 0;
            switch (stats.alliance)
            {
                case Alliance.Defender:
                    mask = GlobalConstants.enemyLayerMask;
                    break;
                case Alliance.Enemy:
                    mask = GlobalConstants.HeroAndDefenderLayerMask;
                    break;
            }

            Collider[] cols = Physics.OverlapSphere(transform.position,
            shootingRange.GetComponent<SphereCollider>().radius, mask);
            if (cols != null)
            {
                UnitBase closestEnemy = null;
                float closestEnemyDistance = 0.0f;
                int counter2 = 1;
                for (int count = cols.Length, i = 0; i < count; i++)
                {
                    UnitBase newTarget = cols[i].GetComponent<UnitBase>();
                    if (newTarget == null)
                    {
                        continue;
                    }
                    if (newTarget.IsAlive)
                    {
                        if (counter2 == 1)
                        {
                            closestEnemyDistance = Vector3.Distance(newTarget.transform.position, transform.position);
                            closestEnemy = newTarget;
                        }
                        else if (Vector3.Distance(newTarget.transform.position, transform.position) < closestEnemyDistance)
                        {
                            closestEnemyDistance = Vector3.Distance(newTarget.transform.position, transform.position);
                            closestEnemy = newTarget;
                        }
                        counter2++;
                    }
                }

                if (closestEnemy != null)
                {
                    GetShootingTarget(closestEnemy);
                    SetSpezialStateShooting();
                    return true;
                }
            }
        }

        if (stats.alliance == Alliance.Enemy)
        {
            SetStateWaiting();
        }
        return false;
    }

    //Add to Modifier
    public void AddToModifierDamage(int amount)
    {
        // Every modifier change recomputes all effective stats, so the order of AddToModifier
        // calls does not affect the result.
        modifierDamage += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierDamage(float floatAmount)
    {
        // Float overloads round to the nearest whole percent; 2.5 becomes 2 because RoundToInt
        // rounds halves to even.
        int amount = Mathf.RoundToInt(floatAmount);
        modifierDamage += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierRange(int amount)
    {
        modifierRange += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierRange(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierRange += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierAttackFrequency(int amount)
    {
        modifierAttackFrequency += amount;
        CalculateAllEffectiveStats();
        // Sets animator speed straight to the attack frequency, replacing the speed
        // CalculateAllEffectiveStats just set; AnimationSpeedDependency may replace it again on
        // the next frame.
        animator.speed = effectiveAttackFrequency;
    }

    public void AddToModifierAttackFrequency(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierAttackFrequency += amount;
        CalculateAllEffectiveStats();
        animator.speed = effectiveAttackFrequency;
    }

    public void AddToModifierHealth(int amount)
    {
        modifierMaxHealth += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierHealth(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierMaxHealth += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierArmor(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        // A change that would take the armor modifier to -100 or below is ignored whole, so the
        // armor percentage stays above -100.
        if (modifierArmor + amount > -100)
        {
            modifierArmor += amount;
            CalculateAllEffectiveStats();
        }
    }

    public void AddToModifierVoidRes(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierVoidRes += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierCritChance(int amount)
    {
        modifierCritChance += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierCritChance(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierCritChance += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierCritDamage(int amount)
    {
        modifierCritDamage += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierCritDamage(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierCritDamage += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierSpeed(int speed)
    {
        // speed is already an int, so the rounding leaves it unchanged.
        int amount = Mathf.RoundToInt(speed);
        modifierSpeed += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierRegen(int amount)
    {
        // Unlike the other modifiers this adds straight to the regen fraction: 1 added to the
        // default 0.1 gives 1.1.
        modifierRegen += amount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierRegen(float floatAmount)
    {
        modifierRegen += floatAmount;
        CalculateAllEffectiveStats();
    }

    public void AddToModifierRegenCooldown(float floatAmount)
    {
        int amount = Mathf.RoundToInt(floatAmount);
        modifierRegenCooldown += amount;
        CalculateAllEffectiveStats();
    }

    /// <summary>
    /// Non-stackable calls replace the scale and stackable calls add to it; either way the result
    /// is clamped to 0..10, so 0.7 stacked with 0.5 gives 1.2.
    /// </summary>
    public void SetUnitTime(float amount, bool stackable = false)
    {
        if (stackable)
        {
            timeModifier = Mathf.Clamp(timeModifier + amount, 0.0f, 10f);
        }
        else
        {
            timeModifier = Mathf.Clamp(amount, 0.0f, 10f);
        }
    }

    /// <summary>
    /// Only six modifier kinds are reset here; armor, void resistance, speed and both regen
    /// modifiers stay as they are, and any other value just recomputes stats.
    /// </summary>
    public void ResetModifier(UnitModifierType type)
    {
        switch (type)
        {
            case UnitModifierType.AttackFrequency:
                modifierAttackFrequency = 0;
                break;
            case UnitModifierType.Damage:
                modifierDamage = 0;
                break;
            case UnitModifierType.Range:
                modifierRange = 0;
                break;
            case UnitModifierType.MaxHealth:
                modifierMaxHealth = 0;
                break;
            case UnitModifierType.CritChance:
                modifierCritChance = 0;
                break;
            case UnitModifierType.CritDamage:
                modifierCritDamage = 0;
                break;
        }
        CalculateAllEffectiveStats();
    }

    /// <summary>
    /// Rebuilds every effective value from base stats and current modifiers but leaves life alone:
    /// raising max health keeps current health until it is healed, and lowering it takes effect
    /// through the clamp in Update.
    /// </summary>
    public virtual void CalculateAllEffectiveStats()
    {
        //calculate effective damage
        effectiveDamage.damageLow =
        CalculateEffectiveIntStat(stats.damage.damageLow, modifierDamage);
        effectiveDamage.damageHigh =
        CalculateEffectiveIntStat(stats.damage.damageHigh, modifierDamage);
        effectiveDamage.damageAOELow =
        CalculateEffectiveIntStat(stats.damage.damageAOELow, modifierDamage);
        effectiveDamage.damageAOEHigh =
        CalculateEffectiveIntStat(stats.damage.damageAOEHigh, modifierDamage);
        // The AOE radius scales with the damage modifier as well.
        effectiveDamage.AOERadius =
        CalculateEffectiveFloatStat(stats.damage.AOERadius, modifierDamage);
        effectiveDamage.critChance =
        CalculateEffectiveFloatStat(stats.damage.critChance, modifierCritChance);
        effectiveDamage.critDamage =
        CalculateEffectiveIntStat(stats.damage.critDamage, modifierCritDamage);

        //calculate effective attackFrequency
        effectiveAttackFrequency =
        stats.attackFrequency - (stats.attackFrequency / 100.0f) * modifierAttackFrequency;

        //calculate effective maxHealth
        effectiveMaxHealth =
        CalculateEffectiveIntStat(stats.maxHealth, modifierMaxHealth);

        //calculate effective Armor 
        effectiveArmor = CalculateEffectiveIntStat(stats.armor, modifierArmor);

        //Calculate EffectiveVoidResistance
        EffectiveVoidRes = CalculateEffectiveIntStat(stats.voidResistance, modifierVoidRes);

        //Calculate EffectiveSpeed
        EffectiveSpeed = stats.moveSpeed + (stats.moveSpeed / 100.0f) * modifierSpeed;

        // Same animator speed formula as AnimationSpeedDependency, applied at once so a modifier
        // change shows without waiting a frame.
        if (GetComponent<EnemyAI>() != null)
        {
            if (GetComponent<EnemyMove>().Frozen)
            {
                animator.speed =
                    TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f) * EnemyMove.AlariFreeze;
            }
            else
            {
                animator.speed =
                    TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f);
            }
        }
        else
        {
            animator.speed =
                TimeManager.instance.GetSet_ScaleTimeGame * timeModifier * (speedMod + modifierSpeed / 100.0f);
        }

        //calculate effective Regen
        effectiveRegen = stats.regenTime - (stats.regenTime / 100.0f) * modifierRegen;
        // Example: the 3-second default with modifierRegenCooldown 50 gives 3 - 0.03 * 50 = 1.5
        // seconds; 100 gives 0.
        effectiveRegenCooldown = regenCoolDownAfterHitTime - (regenCoolDownAfterHitTime / 100.0f) * modifierRegenCooldown;

        //calculate effective range
        if (stats.isRanged)
        {
            // Only ranged units get a range, which SetRange writes into the range collider's
            // radius for the target searches.
            effectiveRange = CalculateEffectiveFloatStat(stats.range, modifierRange);

            SetRange();
        }
    }

    /// <summary>
    /// Sets every modifier to 0, including modifierRegen, whose inspector default is not restored.
    /// </summary>
    public void PurgeModifiers()
    {
        modifierArmor = 0;
        modifierDamage = 0;
        modifierCritChance = 0;
        modifierCritDamage = 0;
        modifierAttackFrequency = 0;
        modifierMaxHealth = 0;
        modifierRange = 0;
        modifierRegen = 0;
        modifierRegenCooldown = 0;
        modifierSpeed = 0;
        modifierVoidRes = 0;
        CalculateAllEffectiveStats();
    }

    /// <summary>
    /// Skips the trigger while the Animator is not yet initialized.
    /// </summary>
    public void TriggerAnimation(string triggerName)
    {
        if (!animator.isInitialized) //noch nicht initialisiert
        {
            return;
        }
        if (animator != null)
        {
            animator.SetTrigger(triggerName);
        }
    }

    /// <summary>
    /// Both overloads write the range collider's radius, which the target searches read back; this
    /// one uses effectiveRange.
    /// </summary>
    public void SetRange()
    {
        if (shootingRange == null)
        {
            return;
        }
        shootingRange.GetComponent<SphereCollider>().radius = effectiveRange;
    }

    public void SetRange(float _rangeValue)
    {
        if (shootingRange == null)
        {
            return;
        }
        shootingRange.GetComponent<SphereCollider>().radius = _rangeValue;
    }

    /// <summary>
    /// Adds a rounded percentage of the base: base 8 with modifier 25 gives 8 + round(2.0) = 10;
    /// base 7 with -50 gives 7 + round(-3.5) = 7 - 4 = 3.
    /// </summary>
    protected int CalculateEffectiveIntStat(int baseValue, int modifierValue)
    {
        return baseValue + Mathf.RoundToInt(baseValue / 100.0f * modifierValue);
    }

    /// <summary>
    /// Same percentage rule without rounding: base 10 with modifier 15 gives 11.5.
    /// </summary>
    protected float CalculateEffectiveFloatStat(float baseValue, int modifierValue)
    {
        return baseValue + baseValue / 100.0f * modifierValue;
    }

    public virtual void OnUnitEngaged([NotNull] UnitBase attacker)
    {
    }

    public virtual void OnUnitDisengaged([NotNull] UnitBase attacker)
    {
    }

    public virtual void OnNewTargetInShootingRange([NotNull] UnitBase target)
    {
    }

    public virtual void OnNewTargetInMeleeRange([NotNull] UnitBase target)
    {
    }

    public virtual void OnTargetOutOfShootingRange([NotNull] UnitBase target)
    {
    }

    public virtual void SetStateJump()
    {
    }

    public virtual void SetStateLanding()
    {
    }

    /// <summary>
    /// Called by GetShootingTarget and CheckForShootingTargets; empty in this class.
    /// </summary>
    public virtual void SetStateShooting()
    {
    }

    /// <summary>
    /// Called by CheckForSpezialShootingTargets for Enemy units that find no target.
    /// </summary>
    public virtual void SetStateWaiting()
    {
    }

    /// <summary>
    /// Called by CheckForSpezialShootingTargets once a target has been taken.
    /// </summary>
    public virtual void SetSpezialStateShooting()
    {
    }

    /// <summary>
    /// Returns false in this class, so AttackMelee without a target always ends in SetStateIdle
    /// unless overridden.
    /// </summary>
    public virtual bool CheckForMeleeTargets()
    {
        return false;
    }

    /// <summary>
    /// Called by CheckForShootingTargets when no target is found or no range object exists.
    /// </summary>
    public virtual void SetStateMovingToDestination()
    {
    }

    /// <summary>
    /// Called by AttackMelee when no melee target is found.
    /// </summary>
    public virtual void SetStateIdle()
    {
    }
}
