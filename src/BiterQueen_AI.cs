/*
 * On death it spawns a pooled biter swarm at the queen's position and passes it the queen's damage
 * and the spline it was following.
 */
using UnityEngine;
using SplineTool;

public class BiterQueen_AI : EnemyAI {

    [Header("Biter Queen Specific")]
    [SerializeField] private GameObject Swarm;

    public override void OnDeathEffect()
    {
        base.OnDeathEffect();
        PoolingManager.spawn(Swarm, transform.position, new Quaternion())
            .GetComponent<BiterSwarm_AI>()
            .SetReady(stats.damage, GetComponent<FollowSpline>().splineWindow);
    }
}
