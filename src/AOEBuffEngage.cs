using UnityEngine;

public class AOEBuffEngage : AOEBuffBase {
    float buffAmount;
    bool buffApplied;

    public int valueProcentage = 20;

    public override void SetReady(MonoBehaviour _source, MonoBehaviour _target, float _AOERadius)
    {
        base.SetReady(_source, _target, _AOERadius);
        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        // The buff is valueProcentage percent of the attack frequency when it gets its target. For
        // example, 2.0 at 20 gives 0.4. It is stored so that removal subtracts what was added.
        buffAmount = (barrackunit.Stats.attackFrequency / 100) * System.Convert.ToSingle(valueProcentage);

        AddBuffToTower();
    }



    protected override void AddBuffToTower()
    {
        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        barrackunit.Stats.attackFrequency = barrackunit.Stats.attackFrequency + buffAmount;
        buffApplied = true;
    }

    protected override void RemoveBuffFromTower()
    {
        base.RemoveBuffFromTower();

        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        if (!buffApplied)
            return;

        barrackunit.Stats.attackFrequency = barrackunit.Stats.attackFrequency - buffAmount;
        buffApplied = false;
    }




}
