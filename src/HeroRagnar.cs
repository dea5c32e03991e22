/*
 * A hero variant whose StrongHeaded perk, once switched on, lets it ignore some incoming hits
 * completely. It also exposes a trigger for the Stomp animation.
 */
using UnityEngine;
using GlobalFunctions.Units;

public class HeroRagnar : HeroBase
{
    [Space(10)]
    [Header("Ragnar")]
    private bool hasStrongHeaded = false;

    public void ActivateStrongHeaded()
    {
        hasStrongHeaded = true;
    }

    public override void TakeHitAndCheckIfKilled(int damage, HeroBase _hero = null)
    {
        if (hasStrongHeaded)
        {
            // The integer Random.Range(1, 100) yields 1 to 99, so 5 of 99 hits (about 5%) are
            // ignored entirely.
            if (Random.Range(1, 100) <= 5)
            {
                return;
            }
            base.TakeHitAndCheckIfKilled(damage, _hero);
        }
        else
        {
            base.TakeHitAndCheckIfKilled(damage, _hero);
        }
    }

    public void TriggerStompAnimation()
    {
        TriggerAnimation("Stomp");
    }
}
