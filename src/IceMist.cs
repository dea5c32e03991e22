/*
 * Hero skill that slows enemies by setting the shared static EnemyMove.AlariFreeze to Freezeamount
 * for DebuffDuration seconds of game time, then back to 1, with isOn true during that window.
 * SetReady also hands the hero to the static IceMist_AOE.self, which the mist area reads in Awake.
 * Disabling the skill resets AlariFreeze to 1 so the slow cannot outlast it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceMist : SkillBase
{

	[SerializeField] float Freezeamount = .5f;
    [SerializeField] int DebuffDuration = 12;

    public GameObject m_skillLevelVFX;

    private Vector3 StartPos;

    private void OnDisable()
    {
        EnemyMove.AlariFreeze = 1;
    }

    public override void Trigger()
    {
        if (!isReady)
            return;

        
        base.Trigger();              
        EnemyMove.AlariFreeze = Freezeamount;
        StartCoroutine(IceMistActivated());
    }

    public override void SetReady(HeroBase _self)
    {                     
        self = _self;
        IceMist_AOE.self = self;
    }

    public override void DoActivation()
    {
        m_skillLevelVFX.SetActive(true);
       
    }

    public override void DoDeActivation()
    {      
        m_skillLevelVFX.SetActive(false);
    }

    IEnumerator IceMistActivated()
    {
        isOn = true;
        yield return new WaitForSecondsTimeManager(DebuffDuration);
        EnemyMove.AlariFreeze = 1;
        isOn = false;

    }
}
