/*
 * A boss with two special attacks run as coroutines and a melee hit dealt on cue from its model.
 * Action 1 is a warcry that attaches a buff effect to every other enemy in the scene while the
 * boss holds in place. Action 2 is a stomp that damages every living hero or defender in a wide
 * radius after a short delay. Each attack sets enemyMove.engaged while it lasts and ends by
 * resuming movement, and OnDisable stops any coroutine still pending. The boss's death declares
 * the level won.
 */
using System.Collections;
using GlobalFunctions;
using JetBrains.Annotations;
using UnityEngine;

public class KressBoss : EnemyBoss
{
    public float stunDuration = 10f;

    public float stunPhaseDuration = 5f;

    public float enragePhaseDuration = 15f;
    
    public int damage;

    public float longShotRadius = 20f;

    public AudioClip kreesBossDeathSound;

    [SerializeField]
    private GameObject WarcryBuff;

    private GameObject m_spawnedVFXStomp;

    private Coroutine currentStunAttackCoroutine;
    
    public float meleeRange = 2f;

    /// <summary>
    /// Stopping the coroutines here keeps a disabled or pooled boss from resuming an attack, and
    /// clearing the fields readies them for the next run.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (currentStunAttackCoroutine != null)
        {
            StopCoroutine(currentStunAttackCoroutine);
            currentStunAttackCoroutine = null;
        }
        if (currentStompingCoroutine != null)
        {
            StopCoroutine(currentStompingCoroutine);
            currentStompingCoroutine = null;
        }
    }

    //The first special attack
    public override void DoAction1()
    {
        currentStunAttackCoroutine = StartCoroutine(StunAttack());
    }

    private IEnumerator StunAttack()
    {
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.bossWarcrySkill);
        enemyMove.engaged = true;
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
        animator.SetTrigger("AttackSpecial");
        BuffAllKrees();

        // The hold uses stunDuration, 10 seconds by default, not stunPhaseDuration.
        yield return new WaitForSecondsTimeManager(stunDuration);
        enemyMove.engaged = false;
        SetStateMovingToDestination();
        currentStunAttackCoroutine = null;
    }

    private void BuffAllKrees()
    {
        if (WarcryBuff != null)
        {
            // Every active EnemyAI in the scene is searched, not only those in range.
            EnemyAI[] enemies = FindObjectsOfType<EnemyAI>();
            for (int i = 0; i < enemies.Length; i++)
            {
                //check if it is the Kress Boss
                if ((enemies[i].GetComponent<KressBoss>() == null))
                {
                    // Each other enemy gets its own pooled effect, parented so it moves with that
                    // enemy. The buff is armed only when the prefab carries AOEBuff_Warlord, and
                    // it uses this boss's heal range.
                    var vfx = PoolingManager.spawn(WarcryBuff, enemies[i].transform.position, Quaternion.identity);
                    vfx.transform.parent = enemies[i].transform;
                    if (vfx.GetComponent<AOEBuff_Warlord>() != null)
                    {
                        vfx.GetComponent<AOEBuff_Warlord>().SetReady(this, enemies[i], stats.healRange);
                    }
                }
            }
        }
    }

    public void Stun()
    {
        if (shootingRange == null)
        {
            return;
        }
        // Searches twice the shooting range radius with no layer mask, checking each collider's
        // root for a tower first.
        var searchRadius = shootingRange.GetComponent<SphereCollider>().radius * 2f;
        Collider[] objectsInRange = Physics.OverlapSphere(transform.position, searchRadius);
        if (objectsInRange == null)
        {
            return;
        }
        int objectsInRangeLenght = objectsInRange.Length;
        for (int i = 0; i < objectsInRangeLenght; i++)
        {
            Transform rootobject = objectsInRange[i].transform.root;
            var targetTower = rootobject.GetComponent<TowerBase>();
            if (targetTower != null && targetTower.IsValidTarget)
            {
                targetTower.StunTower(stunDuration);
            }
            else
            {
                // Only roots with at least one child are checked for a Defender, and a living one
                // is stunned for the same duration as the towers.
                Defender targetHero = rootobject.childCount > 0 ? rootobject.GetComponent<Defender>() : null;
                if (targetHero != null && targetHero.IsAlive)
                {
                    targetHero.StunHero(stunDuration);
                }
            }
        }
    }

    public override void DoAction2()
    {
        currentStompingCoroutine = StartCoroutine(Stomping());
    }
    private IEnumerator Melee()
    {
        enemyMove.engaged = true;
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
        animator.SetTrigger("AttackRange");
        // The waits are fixed: 2.5 s, an extra 3 s when a melee target was found, then 2 s, so 4.5
        // or 7.5 s before the boss moves again.
        yield return new WaitForSecondsTimeManager(2.5f);
        if (CheckForMeleeTarget())
        {
        yield return new WaitForSecondsTimeManager(3f);

        }
        yield return new WaitForSecondsTimeManager(2f);
        enemyMove.engaged = false;
        SetStateMovingToDestination();
    }
    private bool CheckForMeleeTarget()
    {
        // Only the closest defender within meleeRange is considered; if it is dead this returns
        // false.
        Defender DefendertargetToAttack = Calc.GetClosestDefender(gameObject, meleeRange);
        if (DefendertargetToAttack != null)
        {
            if (DefendertargetToAttack.IsAlive)
            {
                AttackMeleeTarget(DefendertargetToAttack);
                return true;
            }
        }
        return false;

    }
    private Defender specialMeleeTarget;
    private void AttackMeleeTarget([NotNull] Defender target)
    {
        // Stored for HitMelee, which deals the damage later when KressBossModel forwards its
        // HitMelee call, so it must be set before that call.
        specialMeleeTarget = target;
        transform.LookAt(target.transform.position);
        animator.SetTrigger("AttackSpecialMelee");
    }

    private Coroutine currentStompingCoroutine;
    private IEnumerator Stomping()
    {
        enemyMove.engaged = true;
        animator.SetTrigger("AttackRange");
        Dust.SetActive(true);
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();

        yield return new WaitForSecondsTimeManager(1f);
        // Runs one second into the stomp, after the dust and the shake have started.
        FindRandomTarget();
        yield return new WaitForSecondsTimeManager(stunDuration);
        enemyMove.engaged = false;
        SetStateMovingToDestination();
        currentStompingCoroutine = null;
    }

    /// <summary>
    /// Override for what happens when killed.
    /// </summary>
    public override void Killed()
    {
        base.Killed();
        GameGlobals.AudioManager.PlaySoundOnce(kreesBossDeathSound);
        GameController.instance.Won();
    }

    public virtual void FindRandomTarget()
    {
        if (shootingRange == null)
        {
            return;
        }
        var searchLayermask = GlobalConstants.HeroAndDefenderLayerMask;
        // Every living Defender within six times the shooting range radius is hit, not one chosen
        // at random; a radius of 5 gives 30.
        float searchRadius = shootingRange.GetComponent<SphereCollider>().radius * 6;
        Collider[] targetsInRadius = Physics.OverlapSphere(transform.position, searchRadius, searchLayermask);
        if (targetsInRadius == null)
        {
            return;
        }
        int targetsInRadiusLenght = targetsInRadius.Length;
        for (int i = 0; i < targetsInRadiusLenght; i++)
        {
            var defender = targetsInRadius[i].GetComponent<Defender>();
            if (defender == null)
            {
                continue;
            }
            if (!defender.IsAlive)
            {
                continue;
            }

            StompAttack(defender);

        }
    }
    public void HitMelee()
    {
        // Unlike StompAttack, null is passed as the third argument instead of this object.
        DamageCalculator specialDamageCalcer = new DamageCalculator(effectiveDamage, specialMeleeTarget, null);
        specialDamageCalcer.CalculateAndGiveDamage();

    }

    private void StompAttack([NotNull] Defender target)
    {
        DamageCalculator damageCalcer = new DamageCalculator(effectiveDamage, target, gameObject);
        damageCalcer.CalculateAndGiveDamage();
    }


}
