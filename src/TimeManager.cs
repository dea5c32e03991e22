/*
 * Holds three time scale values (game, GUI, tutorial), each limited to 0..5 in the inspector,
 * behind get/set properties. Other code reads them through TimeManager.instance.
 */
using UnityEngine;

public class TimeManager : Singleton<TimeManager>
{
    [Range(0, 5)]
    public float m_gameTimeScale = 1.0f;

    [Range(0, 5)]
    public float m_guiTimeScale = 1.0f;

    [Range(0, 5)]
    public float m_tutorialTimeScale = 1.0f;

    /// <summary>
    /// These are plain wrappers; a value set here is not clamped to the 0..5 inspector range.
    /// </summary>
    public float GetSet_ScaleTimeGame
    {
        get { return m_gameTimeScale; }
        set { m_gameTimeScale = value; }
    }

    public float GetSet_ScaleTimeGui
    {
        get { return m_guiTimeScale; }
        set { m_guiTimeScale = value; }
    }

    public float GetSet_ScaleTutorialTime
    {
        get { return m_tutorialTimeScale; }
        set { m_tutorialTimeScale = value; }
    }
    public float GetSet_GlobalScaleTime
    {
        get { return Time.timeScale; }
        set { m_gameTimeScale = value; }
    }
}
