/*
 * Flies a pooled rocket to a fixed point along an arc. The root object moves straight toward
 * targetPosition at a speed scaled by the game time scale, while rocketObject is placed on a curve
 * computed from how far the root has travelled. Within 0.5 units of the point, it stuns and
 * damages around it, spawns the explosion effect and despawns itself. SetReady must be called
 * before it moves.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public float peakHeight;
    public float amountUnderTarget;
    public GameObject rocketObject;
    public GameObject explosionVFX;
    public int lineVertexes;

    public bool drawLine;

    LineRenderer line;

	EnemyAI target;

	[HideInInspector] public float speed = 10f;
	/// <summary>
	/// A percentage from 0 to 100, rolled per enemy in TryToStun.
	/// </summary>
	[HideInInspector] public float stunChance;
	public float stunTime = 2f;
	float stunVulnerabilityAmount;

	Vector3 startPosition, endPosition, targetPosition;
	float distanceToTarget;

	Damage damage;

	bool ready;

	/// <summary>
	/// The enemy's position is captured once, so the rocket lands where the enemy stood at launch;
	/// target is kept only so TargetOutOfRange can clear it.
	/// </summary>
	public void SetReady(EnemyAI _target, Damage _damage) {
		SetReady(_target.transform.position, _damage);
		target = _target;
	}

	public void SetReady(Vector3 _targetPosition, Damage _damage) {
        damage = _damage;

		startPosition = transform.position;
		endPosition = _targetPosition;
		// The straight-line length, used both by the curve and for distanceTravelled in Update.
		distanceToTarget = Vector3.Distance(startPosition, endPosition);

		targetPosition = _targetPosition;
        _targetPosition.y -= amountUnderTarget;

        ready = true;
	}

	public void TargetOutOfRange(EnemyAI outOfRangeTarget) {
		if (outOfRangeTarget == target) {
			target = null;
		}
	}

	/// <summary>
	/// drawLine is read here to create the LineRenderer, and Update draws whenever it is true, so
	/// it must already be set when the object awakes.
	/// </summary>
	private void Awake() {
        if (drawLine)
        {
            line = gameObject.AddComponent<LineRenderer>();
            line.positionCount = lineVertexes;
            line.startWidth = 0.1f;
            line.endWidth = 0.1f;
        }
	}

	void Update () {
        if (!ready)
        {
            return;
        }

        // Progress along the straight path: a total of 20 with 15 left gives 5 travelled, which is
        // fed to the curve for the visible rocket. This is measured before this frame's move, so
        // the explosion check below uses the previous position.
        float distanceToGo = Vector3.Distance(transform.position, targetPosition);
        float distanceTravelled = distanceToTarget-distanceToGo;

        float distanceToTravelThisFrame = speed * Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, distanceToTravelThisFrame);

        Vector3 movementPosition = CurvedMovement(distanceTravelled, targetPosition);

        // Aims at the curve point 10 percent further along, so the nose follows the arc.
        rocketObject.transform.LookAt(CurvedMovement(distanceTravelled * 1.1f, targetPosition));

        rocketObject.transform.position = new Vector3(movementPosition.x, movementPosition.y, movementPosition.z);

        transform.rotation = Quaternion.LookRotation(transform.position - targetPosition);

        if (drawLine)
        {
            DrawLine();
        }

        if (distanceToGo < 0.5f)
        {
            ExplodeRocket();
        }
    }

    void DrawLine()
    {
        for (int i = 0; i < lineVertexes; i++)
        {
            // Vertex i sits at i / lineVertexes of the distance, so with 10 vertices the line runs
            // from the start to 90 percent of the path.
            float distanceOfVertex = (distanceToTarget / lineVertexes) * i;

            Vector3 currWorldPoint = CurvedMovement(distanceOfVertex, targetPosition);

            line.SetPosition(i, currWorldPoint);
        }
    }

    Vector3 CurvedMovement(float distanceTravelled, Vector3 targetPosition)
    {        
        CurveInformation curveInformation = new CurveInformation
        {
            distanceTravelled = distanceTravelled,
            totalDistance = distanceToTarget,
            startPosition = startPosition,
            targetPosition = targetPosition,
            peakHeight = peakHeight
        };

        return GlobalFunctions.Calc.CalculateCurve(curveInformation);
    }

    void ExplodeRocket()
    {        
        CalculateHit();

        PoolingManager.spawn(explosionVFX, targetPosition, Quaternion.identity);
        PoolingManager.despawn(gameObject);
    }



    void CalculateHit()
    {
        // The damage is centred on targetPosition rather than on an enemy, so it hits whatever is
        // near the point on arrival.
        DamageCalculator damageCalculator = new DamageCalculator(damage, targetPosition);

        if (stunChance > 0)
        {
            StunTargets();
        }

        damageCalculator.CalculateAndGiveDamage();
    }

    void StunTargets()
    {
        // Only colliders on the enemy layer are found.
        Collider[] units = Physics.OverlapSphere(targetPosition, damage.AOERadius, GlobalConstants.enemyLayerMask);

        if (units == null)
        {
            return;
        }

        for (int i = 0; i < units.Length; i++)
        {
            EnemyAI unit = units[i].gameObject.GetComponent<EnemyAI>();

            if (unit == null || !unit.IsAlive)
            {
                continue;
            }

            TryToStun(unit);
        }
    }

    void TryToStun(EnemyAI unit)
    {
        // Rolls 0 to 100 per enemy, so stunChance 25 stuns about a quarter of them, and 100 or
        // more stuns every one.
        if (Random.Range(0, 100f) >= stunChance)
        {
            return;
        }

        unit.Stun(stunTime);

        if (stunVulnerabilityAmount > 0)
        {
            unit.StartVulnerabilityPeriod(stunVulnerabilityAmount, stunTime);
        }
    }

    /// <summary>
    /// Clears ready so a pooled rocket stays still until its next SetReady.
    /// </summary>
    private void OnDisable()
    {
        ready = false;
        target = null;
    }
}
