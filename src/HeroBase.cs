/*
 * Runs a player-controlled hero unit on top of Defender. It handles selection through the hero's
 * UI button, tap-to-move over the path collider with a NavMeshAgent, skill-driven attacks, death,
 * and the special skill. Start picks the button from the parent's HeroOne/HeroTwo tag. SetReady
 * then builds stats through HeroManager, spawns level-earned skills into the action, passive and
 * idle lists, and sets up the special-skill interface. During play the base unit loop calls
 * DoAction, DoIdleAction and Reposition, and DoAction swaps a normal attack for a ready queued
 * skill on every fourth call. isSelected gates repositioning, and Killed hands the hero to
 * HeroIngameManager for respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GlobalFunctions.Units;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class HeroBase : Defender, IClickable
{
    /// <summary>
    /// Order matters here: GetActionSkill takes the first ready entry and moves it to the end, so
    /// queued skills take turns. The level-6 skill is added before the level-3 skill, so it starts
    /// at the front.
    /// </summary>
    public List<SkillBase> actionQueueSkills = new List<SkillBase>();
    public List<SkillBase> passiveSkills = new List<SkillBase>();
    /// <summary>
    /// Holds skills whose idle flag is set, in addition to the type list they were added to.
    /// DoIdleAction rotates this list in the same way.
    /// </summary>
    public List<SkillBase> idleActionSkills = new List<SkillBase>();

    [Header("Hero Definition")]
    public HeroName hero = HeroName.Scarlett;

    [Header("HeroSounds")]
    public AudioClip heroClicked;
    public AudioClip heroRepositioned;
    public AudioClip heroDeath;
    public AudioClip heroSpecial;

    [Header("Objects")]
    public GameObject selectionCircle;
    public GameObject destinationPointObject;
    public GameObject heroRally;
    public GameObject heroButton;

    [Header("Hero Skills")]
    public GameObject Level3Skill;

    public GameObject Level6Skill;

    public GameObject specialSkill;
    public GameObject m_spezialSkillInterfacePrefab;
    SkillInterface m_skillRefs = null;
    public GameObject specialSkillVFX;
    /// <summary>
    /// Slot value passed to HeroManager and to HeroIngameManager.HeroDead. It keeps this default
    /// unless it is set before Start runs.
    /// </summary>
    [HideInInspector] public int m_heroIngameSlot = 10000;

    private GameObject firstHeroImage;
    private GameObject secondHeroImage;
    private PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress heroProgress;
    [HideInInspector] public HeroManager heroManager;
    private GameObject objectSurface;
    private Vector3 repositionDestination;
    /// <summary>
    /// Cleared only by Killed. RagnarClone polls it each frame and despawns itself once it is
    /// false.
    /// </summary>
    public bool isAlive = true;

    private NavMeshAgent agent;
    private bool isSelected;
    /// <summary>
    /// UI button for this hero's slot, chosen in Start from the parent's tag. It stays null if the
    /// parent carries neither tag. heroButton is assigned separately in SetSpecialSkill.
    /// </summary>
    private GameObject button;

    protected override void Awake()
    {
        base.Awake();

        isHero = true;
        isAlive = true;
    }

    protected override void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        firstHeroImage = GameObject.FindGameObjectWithTag("firstHeroImage");
        secondHeroImage = GameObject.FindGameObjectWithTag("secondHeroImage");
        // Requires a parent transform. A hero placed at the scene root would fail here.
        if (transform.parent.CompareTag("HeroOne"))
        {
            button = Singleton<HeroIngameManager>.instance.m_heroFirst.gameObject;
        }
        else if (transform.parent.CompareTag("HeroTwo"))
        {
            button = Singleton<HeroIngameManager>.instance.m_heroSec.gameObject;
        }
        // SetReady must run before reading Stats.attackFrequency, because SetupHeroManager
        // replaces Stats. base.Start runs last so it sees the final stats and skill lists.
        SetReady();
        attackSpeedFrequency = Stats.attackFrequency;
        base.Start();
    }

    private void SetReady()
    {
        SetupRequiredObjects();
        SetupRepositionDestination();
        SetupHeroManager();
        AddEarnedSkills();
        SetSpecialSkill();

        isAlive = true;
    }

    protected override void OnDisable()
    {
        // Hides the selection circle and info panel so they don't stay on screen after the hero is
        // disabled.
        if (isSelected)
        {
            Deselect(heroButton);
            isSelected = false;
        }

        // Restarts the four-call cycle of GetActionSkill when the hero is enabled again.
        normalAttackCounter = 0;
        base.OnDisable();
    }

    private void SetupRequiredObjects()
    {
        // The only surface that ClickedToReposition accepts as a move target.
        objectSurface = GameObject.FindGameObjectWithTag("path_collider");
        if (meleeRange != null)
        {
            meleeRange.SetUnit(this);
        }

        if (shootingRange != null)
        {
            shootingRange.SetUnit(this);
        }
    }

    private void SetupRepositionDestination()
    {
        // Destination and rally marker start at the spawn point, so Reposition has a valid target
        // before the first tap.
        repositionDestination = transform.position;
        heroRally.transform.position = transform.position;
    }

    private void SetupHeroManager()
    {
        heroManager = new HeroManager(hero, m_heroIngameSlot);
        Stats = heroManager.GetHeroStats();
        // The skills added next scale the hero's effective damage and health in their SetReady.
        CalculateAllEffectiveStats();
        Singleton<HeroIngameManager>.instance.m_heroInfo.SetActive(false);
    }

    public void Clicked()
    {
        Clicked(button);
    }

    /// <summary>
    /// When TTPManagement holds an event for this hero, a click while the index sits just before
    /// that event advances the index to it and then selects. Otherwise, while the index is at or
    /// below that event, the click is dropped. Once the index has passed it, or when no such event
    /// exists, clicks select normally.
    /// </summary>
    public void Clicked(GameObject selectedHero)
    {
        //tut stuff
        if (Singleton<TTPManagement>.CheckInstanceExist()
            && Singleton<TTPManagement>.instance != null
            && Singleton<TTPManagement>.instance.m_events.Exists(e => e.generalType == TypeDefinition.Hero && e.heroType == hero)
            && Singleton<TTPManagement>.instance.m_eventIndex == Singleton<TTPManagement>.instance.m_events.FindIndex(e => e.generalType == TypeDefinition.Hero && e.heroType == hero) - 1)
        {
            Singleton<TTPManagement>.instance.m_eventIndex = (Singleton<TTPManagement>.instance.m_events.FindIndex(e => e.generalType == TypeDefinition.Hero && e.heroType == hero));
        }
        else if (Singleton<TTPManagement>.CheckInstanceExist()
            && Singleton<TTPManagement>.instance.m_events.Exists(e => e.generalType == TypeDefinition.Hero && e.heroType == hero)
            && Singleton<TTPManagement>.instance.m_eventIndex <= Singleton<TTPManagement>.instance.m_events.FindIndex(e => e.generalType == TypeDefinition.Hero && e.heroType == hero))
        {
            return;
        }

        // Clicks on an already selected hero do nothing. Deselection happens through a tap
        // elsewhere.
        if (!isSelected)
        {
            SelectHero(selectedHero);
        }
    }

    private void SelectHero(GameObject selectedHero)
    {
        GameGlobals.AudioManager.GetComponent<AudioManager>().PlaySoundOnce(heroClicked);
        isSelected = true;
        selectionCircle.SetActive(true);
        Singleton<HeroIngameManager>.instance.m_heroInfo.SetActive(true);

        // The button's grandparent must carry an Animator.
        PlayAnimation(selectedHero.transform.parent.parent.GetComponent<Animator>());
        Singleton<HeroIngameManager>.instance.RefreshHeroStats(Stats);

    }

    public void Deselect()
    {
        Deselect(button);
    }

    public void Deselect(GameObject selectedHero)
    {
        isSelected = false;
        selectionCircle.SetActive(false);
        Singleton<HeroIngameManager>.instance.m_heroInfo.SetActive(false);
        Singleton<HeroIngameManager>.instance.RefreshHeroStats(Stats);
        // If a cooldown picture is the last child, the button is moved to just before it, so the
        // picture stays drawn on top. Otherwise the button becomes the last child.
        if (selectedHero.transform.parent.GetChild(selectedHero.transform.parent.childCount - 1).name == "CoolDownPic1"
            || selectedHero.transform.parent.GetChild(selectedHero.transform.parent.childCount - 1).name == "CoolDownPic2")
        {
            selectedHero.transform.SetSiblingIndex(selectedHero.transform.parent.childCount - 2);
            selectedHero.transform.SetSiblingIndex(selectedHero.transform.parent.childCount - 2);
        }
        else
        {
            selectedHero.transform.SetAsLastSibling();
        }
    }

    void PlayAnimation(Animator anim)
    {
        anim.Play(0);
    }

    protected override void Update()
    {
        base.Update();
        // Every hero instance reads all touches each frame. Only a selected hero acts on a tap,
        // because ClickedToReposition checks isSelected.
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                ClickedToReposition(touch.position);
            }
        }
    }

    protected override void DontShowHealthBar()
    {
    }

    private void ClickedToReposition(Vector3 _destinationPoint)
    {
        if (!InputFunctions.IsPointerOverUI())
        {
            RaycastHit hit;
            // A tap whose ray hits this hero's own collider within 100 units is ignored, so it
            // can't count as a move order.
            if (!gameObject.GetComponent<Collider>().Raycast(GameGlobals.MainCamera.ScreenPointToRay(_destinationPoint), out hit, 100.0F))
            {
                if (isSelected)
                {
                    if (objectSurface.GetComponent<Collider>().Raycast(GameGlobals.MainCamera.ScreenPointToRay(_destinationPoint), out hit, 100.0F))
                    {
                        var pos = hit.point;
                        // Flattens the hit point to ground height 0 before it becomes the
                        // destination.
                        pos.y = 0;

                        SetNewPosition(pos);
                        Deselect(heroButton);
                    }
                    else
                    {
                        // A tap that misses the path surface only cancels the selection.
                        Deselect(heroButton);
                    }
                }
            }
        }
    }

    private void SetNewPosition(Vector3 newPosition)
    {
        GameGlobals.AudioManager.GetComponent<AudioManager>().PlaySoundOnce(heroRepositioned);
        repositionDestination = newPosition;
        Deselect(heroButton);
        destinationPointObject.SetActive(true);
        heroRally.transform.position = repositionDestination;
        SetStateMovingToDestination();

        // Releases the current melee opponent so it stops treating the hero as engaged while the
        // hero walks away.
        if (meleeTarget != null && meleeTarget.IsAlive)
        {
            meleeTarget.OnUnitDisengaged(this);
        }
    }

    /// <inheritdoc />
    protected override void Reposition()
    {
        // The destination's y is replaced with the hero's own y, so only horizontal distance
        // counts. Arrival means being within 0.05 units.
        if (Vector3.Distance(transform.position, new Vector3(repositionDestination.x, transform.position.y, repositionDestination.z)) < 0.05f)
        {
            ArrivedAtDestination();
            destinationPointObject.SetActive(false);
        }
        else
        {

            // The agent's own rotation is turned off, so the model is turned by hand toward the
            // agent's next steering point.
            modelObject.transform.rotation = UnitFunctions.RotateUnit(transform.position, agent.steeringTarget);
            agent.updateRotation = false;
            agent.SetDestination(repositionDestination);
            // A very high acceleration lets the agent reach full speed at once. Speed follows the
            // game time scale, e.g. speed 2 at scale 0.5 gives 1.
            agent.acceleration = 100000f;
            agent.speed = speed * Singleton<TimeManager>.instance.m_gameTimeScale;
        }
    }

    protected override void DoAction()
    {
        var actionSkill = GetActionSkill();
        if (actionSkill == null)
        {
            base.DoAction();
        }
        else
        {
            actionSkill.Trigger();
            // Waits for the skill's own action cooldown instead of the normal attack timing.
            StartCoroutine(ActionCooldown(actionSkill.actionCoolDownDuration));
        }
    }

    private int normalAttackCounter = 0;

    public SkillBase GetActionSkill()
    {
        SkillBase readyAvailableSkill = null;

        // Calls 1 to 3 only raise the counter from 0 to 3 and return null. Call 4 scans the queue
        // and resets the counter to 0 even when no skill is ready, in which case DoAction falls
        // back to the base attack.
        if (normalAttackCounter == 3)
        {
            for (int index = 0; index < actionQueueSkills.Count; index++)
            {
                if (actionQueueSkills[index].CheckIfReady())
                {
                    readyAvailableSkill = actionQueueSkills[index];
                    break;
                }
            }
            if (readyAvailableSkill != null)
            {
                actionQueueSkills.Remove(readyAvailableSkill);
                actionQueueSkills.Add(readyAvailableSkill);
            }
            normalAttackCounter = 0;
        }
        else
        {
            normalAttackCounter++;
        }

        return readyAvailableSkill;
    }

    protected override void DoIdleAction()
    {
        // Does nothing while the action cooldown runs or when no idle skills exist.
        if (!actionReady || idleActionSkills.Count == 0)
        {
            return;
        }

        SkillBase readyAvailableSkill = null;
        for (int index = 0; index < idleActionSkills.Count; index++)
        {
            if (idleActionSkills[index].CheckIfReady())
            {
                readyAvailableSkill = idleActionSkills[index];
                break;
            }
        }
        if (readyAvailableSkill != null)
        {
            readyAvailableSkill.Trigger();
            StartCoroutine(ActionCooldown(readyAvailableSkill.actionCoolDownDuration));
            // Moving the used skill to the end lets the other ready idle skills go first next
            // time.
            idleActionSkills.Remove(readyAvailableSkill);
            idleActionSkills.Add(readyAvailableSkill);
        }
    }

    [ContextMenu("Kill Hero")]
    public override void Killed()
    {
        // Guards against repeated kills, so death effects and the respawn request happen once.
        if (!isAlive)
        {
            return;
        }

        isAlive = false;

        SetStateIdle();


        if (goreVFX != null)
        {
            Instantiate(goreVFX, new Vector3(transform.position.x, 0.5f, transform.position.z), Quaternion.identity);
        }

        if (bloodDecal != null)
        {
            Instantiate(bloodDecal, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.identity);
        }

        // Switches the special skill off and marks it ready, so it is available again after
        // respawn.
        SkillBase specialSkillBase = specialSkill.GetComponent<SkillBase>();
        specialSkillBase.DoDeActivation();
        specialSkillBase.isReady = true;
        specialSkillBase.isOn = false;

        GameGlobals.AudioManager.PlaySoundOnce(heroDeath);
        Singleton<HeroIngameManager>.instance.HeroDead(m_heroIngameSlot);
        Singleton<HeroIngameManager>.instance.StartHeroRespawnPeriod(this);
    }

    private int HeroLevel()
    {
        switch (hero)
        {
            case HeroName.Scarlett:
                return mySave.save.ScarlettLevel;
            case HeroName.Ragnar:
                return mySave.save.RagnarLevel;
            case HeroName.Alari:
                return mySave.save.AlariLevel;
            case HeroName.XTerminate:
                return mySave.save.XterminateLevel;
            case HeroName.Larry:
                return mySave.save.LarryLevel;
            default:
                // Heroes without a case count as level 0 and earn no skills.
                return 0;
        }
    }

    private void AddEarnedSkills()
    {
        var heroLevel = HeroLevel();
        // Thresholds are checked independently: level 7 gets both the level-6 and level-3 skills,
        // level 4 only the level-3 skill, and level 2 none.
        if (heroLevel >= 6)
        {
            var skill = PoolingManager.spawn(Level6Skill, transform.position, Quaternion.identity);
            skill.transform.parent = transform;
            var skillBase = skill.GetComponent<SkillBase>();
            skillBase.SetReady(this);
            switch (skillBase.type)
            {
                case SkillTriggerType.ActionQueue:
                    actionQueueSkills.Add(skillBase);
                    break;

                case SkillTriggerType.Passive:
                    passiveSkills.Add(skillBase);
                    break;
            }
            // Idle skills also enter the idle list, on top of any action or passive list.
            if (skillBase.idle)
            {
                idleActionSkills.Add(skillBase);
            }
        }
        if (heroLevel >= 3)
        {
            var skill = PoolingManager.spawn(Level3Skill, transform.position, Quaternion.identity);
            skill.transform.parent = transform;
            var skillBase = skill.GetComponent<SkillBase>();
            skillBase.SetReady(this);
            switch (skillBase.type)
            {
                case SkillTriggerType.ActionQueue:
                    actionQueueSkills.Add(skillBase);
                    break;

                case SkillTriggerType.Passive:
                    passiveSkills.Add(skillBase);
                    break;
            }
            if (skillBase.idle)
            {
                idleActionSkills.Add(skillBase);
            }
        }
    }

    private const int SpecialBaseUpgradePrPoint = 2;

    /// <summary>
    /// Cooldown length read from the special skill's SkillBase on each access.
    /// </summary>
    public float Get_SpecialSkillCoolDown => specialSkill.GetComponent<SkillBase>().skillCoolDownDuration;

    private void SetSpecialSkill()
    {
        // The skill interface is spawned only while none exists for this instance.
        if (m_skillRefs == null)
        {
            GameObject spawn = PoolingManager.spawn(m_spezialSkillInterfacePrefab, Vector3.zero, m_spezialSkillInterfacePrefab.transform.rotation);

            if (transform.parent.tag == "HeroOne")
            {
                // Passing false lets the interface take its layout from the slot parent instead of
                // keeping its world position.
                spawn.transform.SetParent(Singleton<HeroIngameManager>.instance.Get_HeroSkillSetPosition, false);
                heroButton = GameObject.Find("HeroIngameManager").GetComponent<HeroIngameManager>().m_heroFirst.gameObject;
            }
            if (transform.parent.tag == "HeroTwo")
            {
                spawn.transform.SetParent(Singleton<HeroIngameManager>.instance.GetHeroSkillSetPositionTwo, false);
                heroButton = GameObject.Find("HeroIngameManager").GetComponent<HeroIngameManager>().m_heroSec.gameObject;
            }

            m_skillRefs = spawn.GetComponent<SkillInterface>();
            m_skillRefs.Init(this);

            m_skillRefs.DisableSkill();
        }

        // The special skill is readied on every call, even when the interface already exists.
        specialSkill.GetComponent<SkillBase>().SetReady(this);
    }

    public void TriggerSpecialSkill()
    {
        // Nothing happens, not even the sound, unless the special skill reports ready.
        if (specialSkill.GetComponent<SkillBase>().CheckIfReady())
        {
            GameGlobals.AudioManager.PlaySoundOnce(heroSpecial);

            // A moving hero skips the ability animation. Other states play Ability and, after 1
            // second, switch back to the animation for their current state.
            if (state != UnitState.MovingToDestination)
            {
                TriggerAnimation("Ability");
                switch (state)
                {
                    case UnitState.Idle:
                        StartCoroutine(DelayedAnimation("Idle", 1));
                        break;

                    case UnitState.MovingToDestination:
                        StartCoroutine(DelayedAnimation("Walk", 1));
                        break;

                    case UnitState.MeleeTargetAcquired:
                        StartCoroutine(DelayedAnimation("Walk", 1));
                        break;

                    case UnitState.EngagedInMelee:
                        StartCoroutine(DelayedAnimation("AttackMelee", 1));
                        break;

                    case UnitState.Shooting:
                        StartCoroutine(DelayedAnimation("AttackRange", 1));
                        break;
                    default:
                        StartCoroutine(DelayedAnimation("Idle", 1));
                        break;
                }
            }

            // The skill fires whatever the hero's state is.
            specialSkill.GetComponent<SkillBase>().Trigger();
            if (specialSkillVFX != null)
            {
                Instantiate(specialSkillVFX, transform.position, Quaternion.identity);
            } 
        }
    }

    private IEnumerator DelayedAnimation(string _triggerName, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        TriggerAnimation(_triggerName);
    }

    public bool SpezialSkillCheckIfRdy()
    {
        return specialSkill.GetComponent<SkillBase>().CheckIfReady();
    }

    public bool SpezialSkillIsActive()
    {
        return specialSkill.GetComponent<SkillBase>().isReady;
    }
}
