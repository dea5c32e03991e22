using UnityEngine;

/// <summary>
/// Effect of Ragnar's stomp on one enemy, parented to it: the enemy is stunned for the duration,
/// after which the Stomp buff is cleared so it can be stomped again, and the effect goes back to
/// the pool. It also ends early when the enemy dies or is pooled.
/// </summary>
public class BuffStomp : MonoBehaviour
{
    private EnemyAI m_enemy;
    private float m_timeLeft;

    public void SetReady(EnemyAI enemy, float duration)
    {
        m_enemy = enemy;
        m_timeLeft = duration;
        enemy.Stun(duration);
    }

    private void OnDisable()
    {
        // Disabled together with its enemy: that life of the enemy is over.
        if (m_enemy != null && !m_enemy.gameObject.activeInHierarchy)
        {
            m_enemy = null;
        }
    }

    private void Update()
    {
        m_timeLeft -= Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
        if (m_enemy == null || !m_enemy.IsAlive || m_timeLeft <= 0)
        {
            if (m_enemy != null)
            {
                m_enemy.buffManager.RemoveBuff(Buff.Stomp);
                m_enemy = null;
            }
            PoolingManager.despawn(gameObject);
        }
    }
}
