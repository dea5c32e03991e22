/*
 * Buff that adds healthBuff to a BarrackUnit target's health modifier as soon as SetReady runs,
 * and subtracts it again on disable. healthBuffApplied limits removal to one subtraction per
 * addition, and a target that is not a BarrackUnit gets nothing.
 */
using UnityEngine;

public class AOEBuffToughenUp : AOEBuffBase
{
    public int healthBuff = 20;

    private bool healthBuffApplied = false;

    public override void SetReady(MonoBehaviour _source, MonoBehaviour _target, float _AOERadius)
    {
        base.SetReady(_source, _target, _AOERadius);

        AddBuffToTower();
    }

    protected override void AddBuffToTower()
    {
        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null)
            return;

        barrackunit.AddToModifierHealth(healthBuff);
        healthBuffApplied = true;
    }

    protected override void RemoveBuffFromTower()
    {
        base.RemoveBuffFromTower();

        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || !healthBuffApplied)
            return;

        barrackunit.AddToModifierHealth(0-healthBuff);
        healthBuffApplied = false;
    }
}
