/*
 * Base for hero skills. SetReady binds the hero, and Trigger starts a CoolDown coroutine that
 * clears isReady, calls DoActivation, waits skillCoolDownDuration seconds of game time, then calls
 * DoDeActivation and sets isReady again. CheckIfReady requires a living hero and isReady.
 */
using JetBrains.Annotations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBase : MonoBehaviour
{
    public bool idle;
    [HideInInspector]
    public bool isReady = true;

    public SkillTriggerType type;
    public float skillCoolDownDuration = 2f;
    public float actionCoolDownDuration;

    public bool isOn = false;

    [CanBeNull]
    protected HeroBase self;

    #region slider stuff

    public virtual void GetSkillLevel(int lvl)
    {
    }

    #endregion


    public virtual bool CheckIfReady()
    {
        // SetReady must run first, because self is read here without a null check.
        return self.IsAlive && isReady == true;
    }

    public virtual void Trigger()
    {
        if (self == null)
        {           
            return;
        }

        StartCoroutine(CoolDown());

    }

    protected IEnumerator CoolDown() {

        isReady = false;
        DoActivation();
        yield return new WaitForSecondsTimeManager(skillCoolDownDuration);
        DoDeActivation();
        isReady = true;
    }

    public virtual void SetReady([NotNull]HeroBase _self)
    {
        self = _self;
    }

    public virtual void Callback()
    {
    }

    public virtual void DoActivation(){
    }

    public virtual void DoDeActivation()
    {
    }

}
