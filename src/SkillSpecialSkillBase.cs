/*
 * Adds a timed activation: ActivateSkill sets isActivated through DoActivation, waits duration by
 * the game time manager, then clears it through DoDeActivation.
 */
using System.Collections;
using UnityEngine;

public class SkillSpecialSkillBase : SkillBase
{
    public bool isActivated;

    public int duration;

    public IEnumerator ActivateSkill()
    {
        DoActivation();
        yield return new WaitForSecondsTimeManager(duration);
        DoDeActivation();
    }

    public override void DoActivation()
    {
        isActivated = true;
    }

    public override void DoDeActivation()
    {
        isActivated = false;
    }
}
