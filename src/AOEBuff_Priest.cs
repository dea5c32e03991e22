using UnityEngine;

public class AOEBuff_Priest : AOEBuffBase
{
    [SerializeField]
    private int HealPerSec = 30;

    private float m_healDue;

    public override void Update()
    {
        base.Update();

        // Healing is applied as negative damage with no source, in whole points: each frame's
        // share adds up until a point is due. The result is then capped at effectiveMaxHealth.
        m_healDue += HealPerSec * Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale;
        int heal = (int)m_healDue;
        m_healDue -= heal;
        target.GetComponent<EnemyAI>().TakeHitAndCheckIfKilled(-heal, null);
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
