/*
 * A spider boss with a scripted entrance and two special attacks, all run as coroutines. On spawn
 * it hides the scene's Scrap object, shakes the camera and plays a crawl, then starts moving.
 * Action 1 stuns nearby towers, holds still and then chains into action 2, a volley aimed at
 * random heroes or defenders in a wide radius, after which the boss moves again. Each running
 * coroutine is kept in a field so OnDisable can stop it, and the boss's death declares the level
 * won.
 */
using System.Collections;
using GlobalFunctions;
using JetBrains.Annotations;
using UnityEngine;

public class EnemyBossSpider : EnemyBoss
{
    public AudioClip spiderbossDeathSound;

    public float stunDuration = 5f;

    public float stunPhaseDuration = 5f;

    public float longShotRadius = 30f;

    public float longShotActionDuration = 10f;

    public int numberOfShots = 3;

    public float timeBetweenShots = 1.5f;

    public GameObject Scrap;

    public float meleeRadius = .01f;

    private Coroutine currentStartSequenceCoroutine;

    private Coroutine currentStunAttackCoroutine;

    private Coroutine currentLongShotActionCoroutine;

    #region Spawn and destruction
    /// <summary>
    /// Everything that should happen when the unit becomes ready to fight.
    /// </summary>
    protected override void Start()
    {
        // Found by tag here; StartSequence deactivates it and would throw if no tagged object
        // exists.
        Scrap = GameObject.FindGameObjectWithTag("Scrap");
        base.Start();
    }

    protected override void OnSpawn()
    {
        base.OnSpawn();
        // Kept so OnDisable can stop the entrance if the boss is disabled partway through.
        currentStartSequenceCoroutine = StartCoroutine(StartSequence());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Each pending coroutine is stopped and its field cleared, so a pooled boss does not carry
        // a running attack into its next use.
        if (currentStartSequenceCoroutine != null)
        {
            StopCoroutine(currentStartSequenceCoroutine);
            currentStartSequenceCoroutine = null;
        }
        if (currentStunAttackCoroutine != null)
        {
            StopCoroutine(currentStunAttackCoroutine);
            currentStunAttackCoroutine = null;
        }
        if (currentLongShotActionCoroutine != null)
        {
            StopCoroutine(currentLongShotActionCoroutine);
            currentLongShotActionCoroutine = null;
        }
    }
    #endregion

    #region Start Sequence.
    private IEnumerator StartSequence()
    {
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.bossStunSkill);

        Scrap.SetActive(false);
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
        animator.SetTrigger("Crawling");
        // Waits in time-manager game time while the crawl plays; the boss starts walking only
        // after this.
        yield return new WaitForSecondsTimeManager(1.7f);
        Dust.SetActive(true);
        enemyMove.engaged = false;
        SetStateMovingToDestination();
        currentStartSequenceCoroutine = null;
    }
    #endregion

    #region Stun Attack on Towers
    public override void DoAction1()
    {
        currentStunAttackCoroutine = StartCoroutine(StunAttack());
    }

    private IEnumerator StunAttack()
    {
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.bossStunSkill);
        // Engaged holds the boss in place for the whole stun phase and for the volley that follows
        // it.
        enemyMove.engaged = true;
        animator.SetTrigger("AttackSpecial");
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
        StunTowers();

        yield return new WaitForSecondsTimeManager(stunPhaseDuration);
        // Chains straight into the volley. With the defaults that is 5 s of stun, then 3 shots 1.5
        // s apart and a 10 s hold, 19.5 s in all before the boss moves again.
        currentLongShotActionCoroutine = StartCoroutine(LongShotAction());
        currentStunAttackCoroutine = null;
    }

    public void StunTowers()
    {
        if (shootingRange == null)
        {
            return;
        }
        // Searches 1.5 times the shooting range radius with no layer mask, so a radius of 8 gives
        // 12; only colliders whose root carries a valid tower are stunned.
        var searchRadius = shootingRange.GetComponent<SphereCollider>().radius * 1.5f;
        Collider[] buildingsInRange = Physics.OverlapSphere(transform.position, searchRadius);
        if (buildingsInRange == null)
        {
            return;
        }

        int buildingsInRangeLenght = buildingsInRange.Length;
        for (int i = 0; i < buildingsInRangeLenght; i++)
        {
            // Colliders on a tower's child objects still reach the tower through the root.
            Transform rootobject = buildingsInRange[i].transform.root;
            if (rootobject == null)
            {
                continue;
            }
            var targetTower = rootobject.GetComponent<TowerBase>();
            if (targetTower != null && targetTower.IsValidTarget)
            {
                targetTower.StunTower(stunDuration);
            }
        }
    }
    #endregion

    #region LongShotAction
    public override void DoAction2()
    {
        currentLongShotActionCoroutine = StartCoroutine(LongShotAction());
    }

    private IEnumerator LongShotAction()
    {
        enemyMove.engaged = true;
        // Each shot picks a target afresh, so the same target can be hit more than once.
        for (int i = 0; i < numberOfShots; i++)
        {
            FindRandomTarget();
            yield return new WaitForSecondsTimeManager(timeBetweenShots);
        }
        yield return new WaitForSecondsTimeManager(longShotActionDuration);
        enemyMove.engaged = false;
        SetStateMovingToDestination();
        currentLongShotActionCoroutine = null;
    }

    public virtual void FindRandomTarget()
    {
        var searchLayermask = GlobalConstants.HeroAndDefenderLayerMask;
        Collider[] targetsInRadius = Physics.OverlapSphere(transform.position, longShotRadius, searchLayermask);
        if (targetsInRadius == null)
        {
            return;
        }
        if (targetsInRadius.Length <= 0)
        {
            return;
        }
        // A single random collider is drawn; if it has no Defender or is dead, that shot is
        // skipped rather than redrawn.
        var selectedTargetToShoot = UnityEngine.Random.Range(0, targetsInRadius.Length);
        var defender = targetsInRadius[selectedTargetToShoot].GetComponent<Defender>();
        if (defender == null)
        {
            return;
        }
        if (!defender.IsAlive)
        {
            return;
        }
        FireShot(defender);
    }
    //this shot is randomly fired within the radius of the boss and fires at a nearby target
    private void FireShot([NotNull]Defender target)
    {
        Quaternion targetRotation = Quaternion.LookRotation(target.transform.position - transform.position);
        // Clearing x and z leaves only the y and w parts, turning the model about the vertical
        // axis toward the target without tilting it.
        targetRotation.x = 0;
        targetRotation.z = 0;
        modelObject.transform.rotation = targetRotation;
        var bullet = PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
        bullet.GetComponent<bulletShot>().SetReady(target, effectiveDamage, gameObject, false);
    }
    #endregion




    #region Dying
    /// <summary>
    /// Override for what happens when killed.
    /// </summary>
    public override void Killed()
    {
        base.Killed();
        GameGlobals.AudioManager.PlaySoundOnce(spiderbossDeathSound);
        // Killing the boss ends the level as a win.
        GameController.instance.Won();
    }
    #endregion
}
