/*
 * Enemy buff that, on SetReady, adds the attack frequency and walking speed upgrades to the
 * target's EnemyAI modifiers. On disable it subtracts both amounts and despawns the object through
 * PoolingManager. Unlike the Shaman buff, it keeps no flag recording whether the amounts were
 * added.
 */
using UnityEngine;

public class AOEBuff_Warlord : AOEBuffBase
{
    public int attackSpeedUpgrade;
    public int WalkingSpeedUpgrade;

    public override void SetReady(MonoBehaviour _source, MonoBehaviour _target, float _AOERadius)
    {
        base.SetReady(_source, _target, _AOERadius);

        AddBuffToEnemy();
    }

	private void OnDisable()
	{
		RemoveBuffFromTower();
		RemoveBuffFromDefender();
		RemoveBuffFromEnemy();
		PoolingManager.despawn(this.gameObject);

	}

	/// <summary>
	/// Only a missing source fails here; the base radius test is not applied, so distance alone
	/// never despawns this buff.
	/// </summary>
	public override bool CheckIfValid()
    {
        if (source == null)
            return false;

        return true;
    }

    protected override void AddBuffToEnemy()
    {
        EnemyAI enemy = target.GetComponent<EnemyAI>();

        if (enemy == null)
            return;

        enemy.AddToModifierAttackFrequency(attackSpeedUpgrade);
        enemy.AddToModifierSpeed(WalkingSpeedUpgrade);
    }

    protected override void RemoveBuffFromEnemy()
    {
        EnemyAI enemy = target.GetComponent<EnemyAI>();

        if (enemy == null)
            return;

        enemy.AddToModifierAttackFrequency(-attackSpeedUpgrade);
        enemy.AddToModifierSpeed(-WalkingSpeedUpgrade);
    }
}
