using UnityEngine;

public class AOEBuffEngage : AOEBuffBase {
    float buffAmount;

    public int valueProcentage = 20;

    public override void Start()
    {
        base.Start();
        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        // The buff is valueProcentage percent of the attack frequency at Start. For example, 2.0
        // at 20 gives 0.4. It is stored so that removal subtracts what was added.
        buffAmount = (barrackunit.Stats.attackFrequency / 100) * System.Convert.ToSingle(valueProcentage);
    }



    protected override void AddBuffToTower()
    {
        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        barrackunit.Stats.attackFrequency = barrackunit.Stats.attackFrequency + buffAmount;
    }

    protected override void RemoveBuffFromTower()
    {
        base.RemoveBuffFromTower();

        BarrackUnit barrackunit = target as BarrackUnit;

        if (barrackunit == null || barrackunit.Stats == null)
            return;


        barrackunit.Stats.attackFrequency = barrackunit.Stats.attackFrequency - buffAmount;
    }




}
