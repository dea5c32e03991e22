using UnityEngine;

/// <summary>A burn on an enemy: its damage once a second of game time, then its buff is cleared and it returns to the pool.</summary>
public class DamageOverTimeDebuff : MonoBehaviour
{
    /// <summary>The buff that marks the enemy as burning from this kind of source.</summary>
    public Buff buff = Buff.MolotovFire;

    private EnemyAI target;
    private int damagePrSec;
    private float timeLeft;
    private float tickTimer;

    public void SetReady(int damagePrSec, float duration, EnemyAI target)
    {
        this.damagePrSec = damagePrSec;
        this.target = target;
        timeLeft = duration;
        tickTimer = 0f;
    }

    private void Update()
    {
        if (target == null || !target.IsAlive)
        {
            Finish();
            return;
        }

        float delta = Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
        timeLeft -= delta;
        tickTimer += delta;
        // One hit per whole second; a 3 second burn hits 3 times.
        if (tickTimer >= 1f)
        {
            tickTimer -= 1f;
            target.TakeHitAndCheckIfKilled(damagePrSec, null);
        }

        if (timeLeft <= 0f)
        {
            Finish();
        }
    }

    private void OnDisable()
    {
        // Despawned with its enemy: the burn is over.
        ClearTarget();
    }

    private void Finish()
    {
        ClearTarget();
        PoolingManager.despawn(gameObject);
    }

    private void ClearTarget()
    {
        if (target != null)
        {
            target.buffManager.RemoveBuff(buff);
            target = null;
        }
    }
}
