using UnityEngine;

/// <summary>Technomancer ignite: a hit burns the enemy for a share of the shot's damage; no second burn while one runs.</summary>
public class Ignite : MonoBehaviour
{
    /// <summary>Burn prefab carrying a DamageOverTimeDebuff.</summary>
    public GameObject igniteDOT;
    /// <summary>Damage per second as a percent of the shot's average damage, e.g. 20 of 10-20 gives 3.</summary>
    public float percentOfDamagePrSec = 20f;
    public float duration = 3f;

    public void SetReady(TowerBase tower)
    {
        Technomancer technomancer = tower as Technomancer;
        if (technomancer != null)
        {
            technomancer.ActivateIgnite(this);
        }
    }

    public void ApplyIgnite(Damage damage, EnemyAI target)
    {
        if (target == null || !target.IsAlive || igniteDOT == null)
        {
            return;
        }
        if (!target.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.Incinerate))
        {
            return;
        }

        int damagePrSec = Mathf.Max(1, Mathf.RoundToInt((damage.damageLow + damage.damageHigh) * 0.5f / 100f * percentOfDamagePrSec));
        DamageOverTimeDebuff burn = PoolingManager.spawn(igniteDOT, target.transform.position, Quaternion.identity).GetComponent<DamageOverTimeDebuff>();
        burn.transform.SetParent(target.transform);
        burn.buff = Buff.Incinerate;
        burn.SetReady(damagePrSec, duration, target);
    }
}
