/*
 * Flies a thrown molotov from its spawn point to a target and sets enemies near the landing spot
 * burning. SetReady must be called first: it records the start, the target and the straight-line
 * distance, and it switches on Update. Update moves the root in a straight line while the visible
 * molotovObject rides an arc computed from the distance covered. Within half a unit of the target
 * it burns nearby enemies that lack the fire debuff, spawns the blast effect and returns itself to
 * the pool.
 */
using UnityEngine;

public class BouncerMolotov : MonoBehaviour
{
    #region Variables and Declaraions.
    public float speed;
    public float peakHeight;
    public float amountUnderTarget;
    public GameObject molotovObject;
    public GameObject explosionVFX;
    public GameObject flameDOT;

    private Vector3 targetPosition;
    private Vector3 startPosition;
    private float distanceToTarget;
    private int damagePrSec;
    private int duration;
    public GameObject bouncer;
    /// <summary>
    /// Update does nothing until SetReady sets this, so a spawned molotov stays put until it is
    /// given a target.
    /// </summary>
    private bool ready = false;
    private const float radius = 3.0f;
    #endregion

    #region Setup.
    public void SetReady(Vector3 targetPosition, int damagePrSec, int duration)
    {
        this.targetPosition = targetPosition;
        this.damagePrSec = damagePrSec;
        this.duration = duration;

        this.startPosition = this.transform.position;
        this.distanceToTarget = Vector3.Distance(startPosition, targetPosition);
        this.ready = true;
    }
    #endregion

    #region Update.
    void Update()
    {
        if (ready)
        {
            float remaingDistance = Vector3.Distance(transform.position, targetPosition);
            // Progress along the path, e.g. a total of 10 with 4 left gives 6 travelled, which
            // sets the point on the arc.
            float distanceTravelled = this.distanceToTarget - remaingDistance;
            // Scaled by the game time scale as well as frame time, so slowing or speeding the game
            // changes the flight too.
            float moveSpeed = speed * Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed);

            Vector3 position = CurvedMovement(distanceTravelled);
            molotovObject.transform.position = new Vector3(position.x, position.y, position.z);

            molotovObject.transform.Rotate(Vector3.right * (Time.deltaTime + 4f * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame));
            // The 0.5 threshold ends the flight slightly before the exact target point.
            if (remaingDistance < .5f)
            {
                ExplodeMolotov();
            }
        }
    }
    #endregion

    #region Movement
    private Vector3 CurvedMovement(float distanceTravelled)
    {
        return GlobalFunctions.Calc.CalculateCurve(new CurveInformation() { distanceTravelled = distanceTravelled, totalDistance = this.distanceToTarget, startPosition = this.startPosition, targetPosition = this.targetPosition, peakHeight = this.peakHeight });
    }
    #endregion

    #region Explosion.
    private void ExplodeMolotov()
    {
        // The burn runs before the despawn so molotovObject's position is still the landing spot.
        ApplyBurn();
        PoolingManager.spawn(explosionVFX, molotovObject.transform.position, Quaternion.identity);
        PoolingManager.despawn(gameObject, false);
    }

    private void ApplyBurn()
    {
        // Only the enemy layer is searched within the 3-unit radius.
        Collider[] enemiesWithinRange = Physics.OverlapSphere(molotovObject.transform.position, radius, GlobalConstants.enemyLayerMask);
        if (enemiesWithinRange == null)
        {
            return;
        }
        int enemiesWithinRangeLenght = enemiesWithinRange.Length;
        for (int i = 0; i < enemiesWithinRangeLenght; i++)
        {
            var enemyAI = enemiesWithinRange[i].GetComponent<EnemyAI>();
            if (enemyAI == null)
            {
                continue;
            }
            // The flame debuff is spawned only when this call returns true, so an enemy that
            // already has it gets no second damage-over-time object.
            if (enemyAI.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.MolotovFire))
            {
                var spawnedDamageOverTime = PoolingManager.spawn(flameDOT, enemyAI.transform.position, Quaternion.identity).GetComponent<DamageOverTimeDebuff>();
                // Parenting to the enemy makes the flames follow it as it moves.
                spawnedDamageOverTime.transform.SetParent(enemyAI.transform);
                spawnedDamageOverTime.SetReady(this.damagePrSec, this.duration, enemyAI);
            }
        }
    }
      
    #endregion
}
