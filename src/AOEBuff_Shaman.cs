/*
 * Enemy buff that adds attackSpeedUpgrade to an EnemyAI target's attack frequency modifier and
 * WalkingSpeedUpgrade to its speed modifier when SetReady runs, and subtracts both on disable.
 * buffApplied keeps removal from running without an earlier addition, so a target without EnemyAI
 * is left unchanged.
 */
using UnityEngine;

public class AOEBuff_Shaman : AOEBuffBase
{
    public int attackSpeedUpgrade;
    public int WalkingSpeedUpgrade;
    bool buffApplied;


    public override void SetReady(MonoBehaviour _source, MonoBehaviour _target, float _AOERadius)
    {
        base.SetReady(_source, _target, _AOERadius);

        AddBuffToEnemy();
    }


    protected override void AddBuffToEnemy()
    {
        EnemyAI enemy = target.GetComponent<EnemyAI>();

        if (enemy == null)
            return;


        enemy.AddToModifierAttackFrequency(attackSpeedUpgrade);
        enemy.AddToModifierSpeed(WalkingSpeedUpgrade);
        buffApplied = true;
    }

    protected override void RemoveBuffFromEnemy()
    {
        EnemyAI enemy = target.GetComponent<EnemyAI>();

        if (enemy == null || !buffApplied)
            return;

        enemy.AddToModifierAttackFrequency(-attackSpeedUpgrade);
        enemy.AddToModifierSpeed(-WalkingSpeedUpgrade);
        buffApplied = false;
    }
}
