using UnityEngine;

public class AOEBuff_Priest : AOEBuffBase
{
    [SerializeField]
    private int HealPerSec = 30;

    public override void Update()
    {
        base.Update();

        // Healing is applied as negative damage with no source; the result is then capped at
        // effectiveMaxHealth.
        target.GetComponent<EnemyAI>().TakeHitAndCheckIfKilled(-1 * (int)((HealPerSec * Time.deltaTime) * Singleton<TimeManager>.instance.m_gameTimeScale), null);
        if (target.GetComponent<EnemyAI>().life > target.GetComponent<EnemyAI>().effectiveMaxHealth)
        {

            target.GetComponent<EnemyAI>().life = target.GetComponent<EnemyAI>().effectiveMaxHealth;
        }
    }

    protected override void RemoveBuffFromEnemy()
    {
        // Removing the buff returns this object to the pool.
        PoolingManager.despawn(this.gameObject);
    }
}
