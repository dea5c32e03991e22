using UnityEngine;

/// <summary>Rocket tower skill It Burns: rockets set their target burning, harder with each point; no second burn while one runs.</summary>
public class ItBurns : MonoBehaviour
{
    /// <summary>Burn prefab carrying a DamageOverTimeDebuff.</summary>
    public GameObject burnDOT;
    /// <summary>Damage per second for skill points 1, 2 and 3.</summary>
    public int[] damagePrSecPrPoint = { 4, 8, 12 };
    public float duration = 3f;

    private TowerBase tower;

    public void SetReady(TowerBase tower)
    {
        this.tower = tower;
        RocketTower rocketTower = tower as RocketTower;
        if (rocketTower != null)
        {
            rocketTower.ItBurns = true;
        }
    }

    public void ApplyBurn(EnemyAI target)
    {
        if (target == null || !target.IsAlive || burnDOT == null)
        {
            return;
        }
        if (!target.buffManager.CheckIfAlreadyAppliedAndAdd(Buff.ItBurns))
        {
            return;
        }

        int points = tower != null ? tower.currentSkillpoints : 1;
        int damagePrSec = damagePrSecPrPoint[Mathf.Clamp(points - 1, 0, damagePrSecPrPoint.Length - 1)];
        DamageOverTimeDebuff burn = PoolingManager.spawn(burnDOT, target.transform.position, Quaternion.identity).GetComponent<DamageOverTimeDebuff>();
        burn.transform.SetParent(target.transform);
        burn.buff = Buff.ItBurns;
        burn.SetReady(damagePrSec, duration, target);
    }
}
