/*
 * Runs the boss's attacks as Unity coroutines. On the object tagged askarian_original, Update
 * starts AttackSequence once the wave number reaches 1; after a 10 second delay it repeats two
 * Shoot volleys and a Phase tower stun while the boss is alive. Reaching a special waypoint calls
 * DoAction1, which runs ActionsOnPoints: a TorrentShoot burst at the nearest defender followed by
 * a Phase. Each running coroutine is kept in a field so OnDisable can stop it. Death plays a sound
 * and calls GameController.Won, while reaching the end point removes every remaining life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;

public class AskarianBoss : EnemyBoss
{
    public AudioClip askarianDeathSound;
    /// <summary>
    /// Also the stun length passed to StunTower, so the towers stay stunned for as long as the boss
    /// waits after a phase.
    /// </summary>
    public float phaseDuration = 10f;        // How long specific attack should last
    public Damage volleyDamage;
    public int loopDuration = 30;            // Time between loops
    public int numberOfShots = 6;            // Amount of shots in a Volley
    public int timeBetweenShots = 1;         // Time between volley shots
    public int volleyDuration = 6;           // Time between a phase/volley cycle  
    
    public GameObject StaticPortal;          // Reference to death portal
    public GameObject MobilePortal;          // Reference to walking portal
    public Transform AskarianMesh;           // Reference to the main askarian mesh

    /// <summary>
    /// Looked up in OnSpawn; Update reads currentWaveNumber from it only on the askarian_original
    /// instance.
    /// </summary>
    private Waves waveChecker;               // reference to the wavechecker

    /// <summary>
    /// Set when Update starts AttackSequence, so later frames don't start a second copy; nothing in
    /// this class sets it back to false.
    /// </summary>
    private bool IsAttacking = false;

    /// <summary>
    /// Handles to running coroutines. A coroutine clears its own handle when it finishes, and
    /// OnDisable stops and clears any handle still set.
    /// </summary>
    private Coroutine currentSpawnInCoroutine;
    private Coroutine currentActionsOnPointsCoroutine;
    private Coroutine currentAttackSequenceCoroutine;
    private Coroutine currentShootCoroutine;
    private Coroutine currentTorrentShootCoroutine;
    private Coroutine currentTeleCoroutine;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnSpawn()
    {
        base.OnSpawn();

        waveChecker = FindObjectOfType<Waves>();
    }


	protected override void Update()
	{
        // Only the instance with this tag runs the timed loop; instances with other tags skip it
        // and keep only base behaviour and waypoint actions.
        if (this.gameObject.tag == "askarian_original")
        {
            if (waveChecker.currentWaveNumber >= 1)
            {
                if (IsAttacking == false)
                {
                    currentAttackSequenceCoroutine = StartCoroutine(AttackSequence());
                    IsAttacking = true;
                }
            }
        }

        

        base.Update();
	}

	protected override void OnDisable()
	{
        // Base handling runs first, then each stored coroutine is stopped and its handle nulled,
        // so a pooled object starts its next use with no live handles.
        base.OnDisable();
        

        //cancel ongoing coroutines
        if (currentSpawnInCoroutine != null)
        {
            StopCoroutine(currentSpawnInCoroutine);
            currentSpawnInCoroutine = null;
        }

        if (currentActionsOnPointsCoroutine != null)
        {
            StopCoroutine(currentActionsOnPointsCoroutine);
            currentActionsOnPointsCoroutine = null;
        }
            
        if (currentAttackSequenceCoroutine != null)
        {
            StopCoroutine(currentAttackSequenceCoroutine);
            currentAttackSequenceCoroutine = null;
        }
            

        if (currentShootCoroutine != null)
        {
            StopCoroutine(currentShootCoroutine);
            currentShootCoroutine = null;
        }
            

        if (currentTorrentShootCoroutine != null)
        {
            StopCoroutine(currentTorrentShootCoroutine);
            currentTorrentShootCoroutine = null;
        }
            

        if (currentTeleCoroutine != null)
        {
            StopCoroutine(currentTeleCoroutine);
            currentTeleCoroutine = null;
        }
            
    }

    public override void DoAction1()
    {
        // Called by EnemyBoss.ReachedWaypoint for points set to BossAction.One. Any
        // ActionsOnPoints still running is stopped first, so two point sequences never run side by
        // side; the TorrentShoot it started is not stopped here.
        if (currentActionsOnPointsCoroutine != null)
        {
            StopCoroutine(currentActionsOnPointsCoroutine);
        }
        
        currentActionsOnPointsCoroutine = StartCoroutine(ActionsOnPoints());
    }

    IEnumerator SpawnIn()
    {
        animator.SetTrigger("AttackSpecial");

        yield return new WaitForSecondsTimeManager(3f);

        currentSpawnInCoroutine = null;
    }

    /// <summary>
    /// Starts the torrent burst without waiting on it. volleyDuration 6 matches the default burst
    /// length of numberOfShots 6 × timeBetweenShots 1. The handle stays set for volleyDuration +
    /// phaseDuration, 16 seconds with defaults.
    /// </summary>
    IEnumerator ActionsOnPoints()
    {
        currentTorrentShootCoroutine = StartCoroutine(TorrentShoot());
        yield return new WaitForSecondsTimeManager(volleyDuration);
        
        animator.SetTrigger("AttackSpecial");
        Phase();
       
        yield return new WaitForSecondsTimeManager(phaseDuration);
        currentActionsOnPointsCoroutine = null;
    }

    /// <summary>
    /// With phaseDuration 10, each cycle is shoot, wait 10, shoot, wait 10, phase, wait 10: 30
    /// seconds a cycle. IsAlive is checked only at the end of a cycle, so a cycle already under way
    /// runs to its end unless the coroutine is stopped.
    /// </summary>
    IEnumerator AttackSequence()
    {

        yield return new WaitForSecondsTimeManager(10f);

        do
        {
            // With defaults a burst takes 6 × 1 = 6 seconds, under phaseDuration, so it ends
            // before the next Shoot overwrites this handle.
            currentShootCoroutine = StartCoroutine(Shoot());
            yield return new WaitForSecondsTimeManager(phaseDuration);
            
            currentShootCoroutine = StartCoroutine(Shoot());
            yield return new WaitForSecondsTimeManager(phaseDuration);
           
            animator.SetTrigger("AttackSpecial");
            Phase();
            yield return new WaitForSecondsTimeManager(phaseDuration);
           
        } while (IsAlive);

        currentAttackSequenceCoroutine = null;
    }

    /// <summary>
    /// Each shot triggers the ranged animation, shakes the main camera and fires one Volley at a
    /// random defender; the Idle trigger follows the last shot.
    /// </summary>
    IEnumerator Shoot()
    {
        for (int i = 0; i < numberOfShots; i++)
        {
            animator.SetTrigger("AttackRange");
            GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
            Volley();
            yield return new WaitForSecondsTimeManager(timeBetweenShots);
        }

        animator.SetTrigger("Idle");
        currentShootCoroutine = null;
    }

    /// <summary>
    /// Same timing as Shoot but with no camera shake, and every shot goes to the nearest living
    /// defender through Torrent.
    /// </summary>
    IEnumerator TorrentShoot()
    {
        for (int i = 0; i < numberOfShots; i++)
        {
            animator.SetTrigger("AttackRange");
            Torrent();
            yield return new WaitForSecondsTimeManager(timeBetweenShots);
        }

        animator.SetTrigger("Idle");
        currentTorrentShootCoroutine = null;
    }

    public void Phase()
    {
        // Returns without shaking the camera or stunning anything while shootingRange is unset.
        if (shootingRange == null)
        {
            return;
        }

        //fix rotation when phasing
        modelObject.transform.rotation = Quaternion.identity;

        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();

        // Bit mask for layer 19: 1 << 19 = 524288, so OverlapSphere returns only colliders on that
        // layer.
        int towerLayerMask = 1 << 19;
        float unitRadius = shootingRange.GetComponent<SphereCollider>().radius;
        // The search radius is a fixed 50 units around the boss, not the shooting range collider's
        // radius.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 50f, towerLayerMask);

        List<TowerBase> towerList = new List<TowerBase>();
        foreach (Collider col in hitColliders)
        {
            if (col.GetComponent<TowerBase>() != null)
            {
                towerList.Add(col.GetComponent<TowerBase>());
            }
        }

        if (hitColliders == null)
        {
            return;
        }

        if (towerList.Count == 0)
        {
            return;
        }
       
        // Three or fewer towers are all stunned. The stun goes to the TowerBase on the collider's
        // root transform, and towers that aren't valid targets are skipped.
        if (towerList.Count <= 3)
        {
            for (int j = 0; j < towerList.Count; j++)
            {
                Transform parent = towerList[j].transform.root;
                if (parent == null)
                    continue;


                TowerBase tower = parent.GetComponent<TowerBase>();
                if (tower == null || !tower.IsValidTarget) continue;
                tower.StunTower(phaseDuration);
            }

               
          
        }
        else
        {
            // With more than three towers, three entries are drawn at random. Removing each pick
            // keeps a collider from being drawn twice: with 5 towers the draws come from indices
            // 0–4, then 0–3, then 0–2. A pick that is skipped as invalid still counts toward the
            // three.
            for (int i = 0; i < 3; i++)
            {
                // The integer Random.Range excludes its upper bound, so the index is always within
                // the current list.
                int index = UnityEngine.Random.Range(0, towerList.Count);
                Transform parent = towerList[index].transform.root;
                towerList.RemoveAt(index);
                towerList.TrimExcess();

                if (parent == null)
                    continue;

                TowerBase tower = parent.GetComponent<TowerBase>();
                if (tower == null || !tower.IsValidTarget) continue;

                tower.StunTower(phaseDuration);
            }
        }
    }

    /// <summary>
    /// Draws one collider at random among hero and defender layer hits within 50 units. If that
    /// collider has no living Defender, the shot is dropped instead of being redrawn.
    /// </summary>
    public void Volley()
    {

        if (shootingRange == null)
        {
            return;
        }

        // The hero and defender layers are the units and formations of the mask name.
        int unitAndFormationMask = GlobalConstants.HeroAndDefenderLayerMask;
        float unitRadius = shootingRange.GetComponent<SphereCollider>().radius;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 50f, unitAndFormationMask);

        if (hitColliders == null)
        {
            return;
        }

        int collidersLength = hitColliders.Length;

        if (collidersLength == 0)
        {
            return;
        }

        int index = UnityEngine.Random.Range(0, collidersLength);
        Defender unit = hitColliders[index].GetComponent<Defender>();
        if (unit != null && unit.IsAlive)
        {
            VolleyDamage(unit);
        }
    }

    /// <summary>
    /// Checks every hit within 50 units and keeps the living Defender nearest the boss.
    /// closestDistance starts at infinity, so the first valid unit is always taken; the boss
    /// doesn't fire when none is found.
    /// </summary>
    public void Torrent()
    {

        if (shootingRange == null)
        {
            return;
        }

        float closestDistance = Mathf.Infinity; 
        Vector3 selfPosition = transform.position; 
        
        int unitAndFormationMask = GlobalConstants.HeroAndDefenderLayerMask;
        float unitRadius = shootingRange.GetComponent<SphereCollider>().radius;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 50f, unitAndFormationMask);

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
            TorrentDamage(closestUnit);
        }
    }

    /// <summary>
    /// Turns the model toward the target, keeping the look rotation with its x and z quaternion
    /// components zeroed. It then spawns a pooled bullet at bulletSpawnPoint and hands it the
    /// target, volleyDamage and this boss as the source.
    /// </summary>
    public void VolleyDamage([NotNull]Defender target)
    {
        var lookdirection = target.transform.position - transform.position;
        var lookRotation = Quaternion.LookRotation(lookdirection);
        lookRotation.x = 0;
        lookRotation.z = 0;
        modelObject.transform.rotation = lookRotation;
        PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation)
            .GetComponent<bulletShot>()
            .SetReady(target, volleyDamage, this.gameObject, false);
    }

    /// <summary>
    /// Aims and fires exactly like VolleyDamage, with volleyDamage as the damage too.
    /// </summary>
    public void TorrentDamage([NotNull] Defender target)
    {
        var lookdirection = target.transform.position - transform.position;
        var lookRotation = Quaternion.LookRotation(lookdirection);
        lookRotation.x = 0;
        lookRotation.z = 0;
        modelObject.transform.rotation = lookRotation;
        PoolingManager.spawn(bulletObject, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation)
            .GetComponent<bulletShot>()
            .SetReady(target, volleyDamage, this.gameObject, false);
    }

    public void Teleport()
    {
        // Any earlier Tele run is stopped, so the teleport sequence always restarts from its
        // beginning.
        if (currentTeleCoroutine != null)
        {
            StopCoroutine(currentTeleCoroutine);
        }

        currentTeleCoroutine = StartCoroutine(Tele());
    }

    /// <summary>
    /// Timeline: the special attack trigger fires; 1 second later the mesh's AskarianDissolve flag
    /// is set; 1 second later StaticPortal is hidden; 2 seconds later the boss is despawned, 4
    /// seconds in all.
    /// </summary>
    IEnumerator Tele()
    {
        animator.SetTrigger("AttackSpecial");

        yield return new WaitForSecondsTimeManager(1);

        AskarianMesh.GetComponent<AskarianDissolve>().IsDissolving = true;
        
        yield return new WaitForSecondsTimeManager(1);
       
        StaticPortal.SetActive(false);
       
        yield return new WaitForSecondsTimeManager(2);

        PoolingManager.despawn(this.gameObject);

        currentTeleCoroutine = null;
    }

    public override void Killed()
    {
        // Base death handling runs before the death sound and the win call.
        base.Killed();
        GameGlobals.AudioManager.PlaySoundOnce(askarianDeathSound);
        GameController.instance.Won();
    }

    public override void reachedEndPoint()
    {
        // A boss that is already dead is despawned without raising the endpoint event or costing
        // lives.
        if (IsAlive == false)
        {
            PoolingManager.despawn(this.gameObject);
            return;
        }

        EventManager.CallOnEnemyReachedEndpoint(this);
        // Reaching the end takes away all remaining lives, which loses the level.
        GameController.instance.destroyLife(GameController.instance.life);
        PoolingManager.despawn(this.gameObject);
    }

}
