/*
 * Fires one tutorial step, on Easy difficulty only, when the wave counter reaches the configured
 * wave, then removes this component. Wave 0 steps also wait for TutorialBase.startTut, as do all
 * steps set to wait for the comic.
 */
using UnityEngine;

public class TutorialTriggerOnWave : MonoBehaviour
{
    [SerializeField]
    private TutorialStep TutorialToTrigger;

    [SerializeField]
    private int waveToTriggerOn;

    [SerializeField]
    private bool WaitForComicToEnd;

    private bool IsTriggered = false;

    private TutorialBase tutBase;

    private void Start()
    {
        tutBase = FindObjectOfType<TutorialBase>();
        // Only a wave 0 step that does not wait for the comic starts TutorialBase's one-second
        // delay here; comic-waiting steps do not start it.
        if(waveToTriggerOn == 0 && !WaitForComicToEnd)
        {
            tutBase.StartDelayed();
        }
    }

    void Update()
    {
        if (IsTriggered == false && GameGlobals.levelSession.LevelSettings.m_currentDifficult == DifficultEnum.Easy)
        {
            if(WaitForComicToEnd)
            {
                if (waveToTriggerOn == Waves.instance.currentWaveNumber && tutBase.startTut == true)
                {
                    TutorialBase.instance.EvaluateTutorial(TutorialToTrigger);
                    IsTriggered = true;
                    // Destroys this component only, leaving its GameObject in place.
                    Destroy(this);
                }
            }
            else
            {
                if (waveToTriggerOn == 0)
                {
                    if (waveToTriggerOn == Waves.instance.currentWaveNumber && tutBase.startTut == true)
                    {
                        TutorialBase.instance.EvaluateTutorial(TutorialToTrigger);
                        IsTriggered = true;
                        Destroy(this);
                    }
                }
                else
                {
                    if (waveToTriggerOn == Waves.instance.currentWaveNumber)
                    {
                        TutorialBase.instance.EvaluateTutorial(TutorialToTrigger);
                        IsTriggered = true;
                        Destroy(this);
                    }
                }
            }
        }
    }
}
