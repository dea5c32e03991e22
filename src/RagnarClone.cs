/*
 * A temporary Defender copy that fights alongside Ragnar. SetReady gives it stats, a share of
 * Ragnar's damage and a lifetime, then sends it to a melee target or back to the rally point. It
 * despawns when its timer ends or as soon as Ragnar is no longer alive, and it returns to the
 * rally point when it leaves Ragnar's trigger.
 */
using UnityEngine;
using System.Collections;
using GlobalFunctions.Units;

public class RagnarClone : Defender
{
    public float minDistanceToRagnar = 0.1f;
    public float percentDamageFromRagnar = 50;
    /// <summary>
    /// Lifetime used by selfDestructTimer. It stays effectively unlimited until SetReady sets it.
    /// </summary>
    float duration = float.MaxValue;

    private HeroBase ragnar;
    public GameObject rallyPoint;

    private Coroutine currentSelfDestructTimerCoroutine;

    protected override void Update()
    {
        base.Update();

        // Assumes SetReady has already set ragnar before the first Update.
        if (!ragnar.isAlive)
        {
            PoolingManager.despawn(gameObject, false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Stops the old timer so it cannot despawn the clone after it has been spawned again.
        if (currentSelfDestructTimerCoroutine != null)
        {
            StopCoroutine(currentSelfDestructTimerCoroutine);
            currentSelfDestructTimerCoroutine = null;
        }
    }

    private void GoToRagnar()
    {
        modelObject.transform.rotation = ragnar.modelObject.transform.rotation;
        SetStateMovingToDestination();
    }

    public void SetReady(HeroBase ragnar, GameObject rallyPoint, UnitStats stats, float duration)
    {
        this.ragnar = ragnar;
        this.duration = duration;
        Stats = stats;
        this.rallyPoint = rallyPoint;
        // Damage is a percentage of Ragnar's current effective damage, truncated, e.g. 50% of 21
        // gives 10.
        effectiveDamage.damageHigh = (int) ((ragnar.effectiveDamage.damageHigh) * (percentDamageFromRagnar / 100f));
        effectiveDamage.damageLow = (int) ((ragnar.effectiveDamage.damageLow) * (percentDamageFromRagnar / 100f));

        CheckForMeleeTargets();
        if (CheckForMeleeTargets())
        {
            SetStateMoveToMeleeTarget();
        }
        else
        {
            GoToRagnar();
        }
        // Start is called here by hand so the unit setup runs again with the new stats.
        Start();

        if (currentSelfDestructTimerCoroutine != null)
        {
            StopCoroutine(currentSelfDestructTimerCoroutine);
        }
        currentSelfDestructTimerCoroutine = StartCoroutine(selfDestructTimer());
    }

    /// <inheritdoc />
    protected override void Reposition()
    {
        // Moves straight toward the rally point without the nav mesh until within
        // minDistanceToRagnar.
        if (Vector3.Distance(rallyPoint.transform.position, transform.position) > minDistanceToRagnar)
        {
            transform.position = UnitFunctions.MoveUnit(transform.position, rallyPoint.transform.position, speed, TimeModifier);
            modelObject.transform.LookAt(rallyPoint.transform.position);
        }
        else
        {
            ArrivedAtDestination();
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject == ragnar.gameObject)
        {
            GoToRagnar();
        }
    }

    protected override void DoIdleAction()
    {
        base.DoIdleAction();
        // After each idle action the clone looks for melee targets again, so it engages on its
        // own.
        if (CheckForMeleeTargets())
        {
            SetStateMoveToMeleeTarget();
        }
    }

    private IEnumerator selfDestructTimer()
    {
        // Waits using WaitForSecondsTimeManager instead of WaitForSeconds, then clears the handle
        // before despawning.
        yield return new WaitForSecondsTimeManager(duration);
        currentSelfDestructTimerCoroutine = null;
        PoolingManager.despawn(gameObject, true);

    }
}
