/*
 * A lighter boss copy that attacks as soon as it spawns: OnSpawn calls DoAction1, which starts
 * AttackSequence2. After 5 seconds it starts a four-shot TorrentShoot burst every 6 seconds while
 * it is alive. Each shot goes to the nearest living defender within four times the shooting range
 * radius and carries lightVolleyDamage. OnDisable stops both stored coroutines and clears their
 * handles.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

public class AskarianCopy : EnemyBoss
{
    public float phaseDuration = 10f;         // How long specific attack should last
    public Damage lightVolleyDamage;
    public int startWait = 30;                // Time before the copy starts
    public int numberOfShots = 4;             // Amount of shots in a Volley
    public int timeBetweenShots = 1;          // Time between shots
    public int volleyDuration = 6;   

    private Coroutine currentAttackSequence2Coroutine;
    private Coroutine currentTorrentShootCoroutine;

    protected override void OnSpawn()
    {
        base.OnSpawn();

        //start the copy action
        DoAction1();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        

        //cancel ongoing coroutines
        if (currentAttackSequence2Coroutine != null)
        {
            StopCoroutine(currentAttackSequence2Coroutine);
            currentAttackSequence2Coroutine = null;
        }
            

        if (currentTorrentShootCoroutine != null)
        {
            StopCoroutine(currentTorrentShootCoroutine);
            currentTorrentShootCoroutine = null;
        }
            
    }

    /// <summary>
    /// Each call starts a new AttackSequence2 and stores only the latest handle, and
    /// EnemyBoss.ReachedWaypoint can also call it for BossAction.One points.
    /// </summary>
    public override void DoAction1()
    {
        currentAttackSequence2Coroutine = StartCoroutine(AttackSequence2());     
    }
    
    /// <summary>
    /// A burst of 4 shots × timeBetweenShots 1 takes 4 seconds, inside the 6 second period, so each
    /// burst ends before the next begins and 2 quiet seconds follow it.
    /// </summary>
    IEnumerator AttackSequence2()
    {

        yield return new WaitForSecondsTimeManager(5);


        do
        {
            currentTorrentShootCoroutine = StartCoroutine(TorrentShoot());
            yield return new WaitForSecondsTimeManager(6);
         

        } while (IsAlive);

        currentAttackSequence2Coroutine = null;

    }

    IEnumerator TorrentShoot()
    {
        // The shot count is fixed at 4 here.
        for (int i = 0; i < 4; i++)
        {
            animator.SetTrigger("AttackRange");
            Torrent();
            yield return new WaitForSecondsTimeManager(timeBetweenShots);
        }

        animator.SetTrigger("Idle");
        currentTorrentShootCoroutine = null;
    }

    public void Torrent()
    {

        if (shootingRange == null)
        {
            return;
        }
        
        float closestDistance = Mathf.Infinity;
        Vector3 selfPosition = transform.position;
        
        int unitAndFormationMask = GlobalConstants.HeroAndDefenderLayerMask;
        // The search radius scales with the shooting range collider: a radius of 5 searches 20
        // units, whereas the original boss uses a fixed 50.
        float unitRadius = shootingRange.GetComponent<SphereCollider>().radius * 4;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, unitRadius, unitAndFormationMask);

        if (hitColliders == null)
        {
            return;
        }

        Defender closestUnit = null;

        int collidersLength = hitColliders.Length;
        for (int i = 0; i < collidersLength; i++)
        {
            Defender unit = hitColliders[i].GetComponent<Defender>();

            if (unit == null || !unit.IsAlive)
                continue;

            float distance = Vector3.Distance(unit.transform.position, selfPosition);

            if (distance < closestDistance)
            {
                closestUnit = unit;
                closestDistance = distance;
            }
        }

        if (closestUnit != null)
        {
            DealDamage(closestUnit);
        }
    }

    /// <summary>
    /// Uses the same aiming and pooled bullet as the boss's own shots, but with lightVolleyDamage.
    /// </summary>
    public void DealDamage([NotNull] Defender defender)
    {
        var lookdirection = defender.transform.position - transform.position;
        var lookRotation = Quaternion.LookRotation(lookdirection);
        lookRotation.x = 0;
        lookRotation.z = 0;
        modelObject.transform.rotation = lookRotation;
        PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation)
            .GetComponent<bulletShot>()
            .SetReady(defender, lightVolleyDamage, this.gameObject, false);
       
    }
}
