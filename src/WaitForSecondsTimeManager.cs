/*
 * A coroutine wait that counts time at the TimeManager game scale. Unity polls keepWaiting each
 * frame and resumes the coroutine once it returns false.
 */
using UnityEngine;

public class WaitForSecondsTimeManager : CustomYieldInstruction
{
	private float m_waitTime;
	private float m_modifier;
	private float m_timeWaited;

    public override bool keepWaiting
    {
        get
        {
            // A game scale of 0 or less pauses the wait without adding time. For example, 2
            // seconds at game scale 0.5 and Unity scale 1 takes 4 seconds.
            if(TimeManager.instance.GetSet_ScaleTimeGame <= 0)
            {
                return true;
            }
            // Time.deltaTime already carries Unity's timeScale.
            m_timeWaited += Time.deltaTime * TimeManager.instance.GetSet_ScaleTimeGame;
            return (m_timeWaited < m_waitTime);
        }
    }

    public WaitForSecondsTimeManager(float _secounds)
    {
        m_waitTime = _secounds;
        m_timeWaited = 0;
        m_modifier = 1.0f;
    }
    public WaitForSecondsTimeManager(float _secounds, ref float _modifier)
    {
        m_waitTime = _secounds;
        m_timeWaited = 0;
        m_modifier = _modifier;
    }

}
