/*
 * Puts a stomp buff on every enemy within radius when triggered. Stomp scans enemy-layer colliders
 * around the skill, and for each one with an EnemyAI, AddBuffToEnemy asks the enemy's buff manager
 * about Buff.Stomp. Only when that call returns true is a pooled BuffStomp spawned and readied for
 * duration.
 */
using UnityEngine;

public class SkillStomp : SkillBase
{
    public GameObject buffObject;

    public float radius = 2;
    public float duration = 2;

    public override void Trigger()
    {
        base.Trigger();
        Stomp();
    }

    private void Stomp()
    {
        Debug.Log("STOMP!");
        Collider[] detectedColliders =
            Physics.OverlapSphere(transform.position, radius, GlobalConstants.enemyLayerMask);
        if (detectedColliders == null)
        {
            return;
        }

        for (int i = 0; i < detectedColliders.Length; i++)
        {
            EnemyAI enemyAI = detectedColliders[i].GetComponent<EnemyAI>();
            if (enemyAI == null)
            {
                continue;
            }

            AddBuffToEnemy(enemyAI);
        }
    }

    void AddBuffToEnemy(EnemyAI enemy)
    {
        bool result = enemy.GetComponent<UnitBase>().buffManager.CheckIfAlreadyAppliedAndAdd(Buff.Stomp);

        if (result == true)
        {
            GameObject newBuff;
            newBuff = PoolingManager.spawn(buffObject, enemy.transform.position, Quaternion.identity);
            // Parented to the enemy so the buff moves with it.
            newBuff.transform.SetParent(enemy.transform);
            BuffStomp BuffStompScript = newBuff.GetComponent<BuffStomp>();
            BuffStompScript.SetReady(enemy, duration);
        }
    }
}
