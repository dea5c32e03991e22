/*
 * Owns the tutorial panels and opens and closes them by step or enemy type, pausing or resuming
 * the game per panel. It remembers the last step it touched and whether it was closed, so when a
 * scene loads additively the open step is shown again. DuplicateManager loads a per-level tutorial
 * scene additively when this is the only display, or hands its state to another display and
 * destroys itself when there are several. It then wires tutorial canvases to the GUI camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TutorialDisplay : Singleton<TutorialDisplay>
{
    List<TutorialSteps> m_loadedTutorialSteps;
    private bool initalize = true;
    TutorialStep tutStep;
    private bool tutStepClosed = false;
    public GameObject comic = null;

    protected override void Awake()
    {
        // Collected once, including inactive children, so panels can be found by step before they
        // are ever shown.
        m_loadedTutorialSteps = GetComponentsInChildren<TutorialSteps>(true).ToList();
        DeactiveAllElements();
        SceneManager.sceneLoaded += InitialEventLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= InitialEventLoaded;
    }

    void InitialEventLoaded(Scene arg0, LoadSceneMode mode)
    {
        // Only additive loads matter: DuplicateManager brings in the tutorial scene that way, and
        // a still-open step is reshown once it has arrived.
        if(mode == LoadSceneMode.Additive)
        {
            this.initalize = true;
            if (!this.tutStepClosed)
            {
                ActivePanel(this.tutStep);
            }
        }
    }

    private void Start()
    {
        comic = GameObject.FindGameObjectWithTag("Comic");

        // Both conditions must hold; without a Comic-tagged object, or before TutorialBase's delay
        // has raised startTut, no tutorial scene is loaded.
        if (comic != null && TutorialBase.instance.startTut)
        {
            DuplicateManager();
        }
    }

    public bool ActiveEnemyPanel(EnemyType _enemy)
    {
        // Opens the enemy menu panel first; the return value reflects only the enemy-specific
        // panel.
        ActivePanel(TutorialStep.EnemyMenu);

        var panel = m_loadedTutorialSteps.Find(e => e.m_enemyType == _enemy);
        if (panel != null && initalize)
        {
            panel.gameObject.SetActive(true);
            return true;
        }
        return false;
    }

    public bool DeactiveEnemyPanel(EnemyType _enemy)
    {
        DeactivePanel(TutorialStep.EnemyMenu);

        var panel = m_loadedTutorialSteps.Find(e => e.m_enemyType == _enemy);
        if (panel != null && initalize)
        {
            panel.gameObject.SetActive(false);
            return true;
        }
        return false;
    }

    // bool indicates if a panel for the step was found and shown
    public bool ActivePanel(TutorialStep _step)
    {
        // Recorded before the lookup, so the step is remembered for reopening after an additive
        // load even if no panel matches yet.
        tutStep = _step;
        tutStepClosed = false;

        var panel = m_loadedTutorialSteps.Find(e => e.m_currentTutorialStep == _step);
        if (panel != null && initalize)
        {
            panel.gameObject.SetActive(true);
            TutorialBase.instance.AddToActiveList(tutStep);
            if (panel.TimeFreeze)
            {
                GameController.instance.PauseGame();
            }
            else
            {
                TimeManager.instance.GetSet_ScaleTimeGame = 1.0f;
            }

            return true;
        }
        return false;
    }

    public bool DeactivePanel(TutorialStep _step)
    {
        tutStep = _step;
        tutStepClosed = true;

        // Only an active panel matches, so closing an already hidden step returns false and leaves
        // time untouched.
        var panel = m_loadedTutorialSteps.Find(e => e.m_currentTutorialStep == _step && e.gameObject.activeSelf);
        if (panel != null )
        {
            panel.gameObject.SetActive(false);
            TimeManager.instance.GetSet_ScaleTimeGame = 1.0f;
            if (panel.TimeFreeze)
            {
                GameController.instance.ResumeGame();
            }
            return true;
        }
        return false;
    }

    public void DeactiveAllElements()
    {
        foreach (var item in m_loadedTutorialSteps)
        {
            item.gameObject.SetActive(false);
        }
    }

    public override void DuplicateManager()
    {
        TutorialDisplay[] objs = FindObjectsOfType(typeof(TutorialDisplay)) as TutorialDisplay[];
        if (objs.Count() <= 1)
        {
            int buildIndex;
            string spath = "Scenes/Tutorial/";
            // For an active scene named Level3 this looks up Scenes/Tutorial/Level3_Tutorial;
            // GetBuildIndexByScenePath gives -1 for a scene not in the build, and the check below
            // also rejects index 0.
            spath +=  SceneManager.GetActiveScene().name + "_Tutorial";
            buildIndex = SceneUtility.GetBuildIndexByScenePath(spath);
            if (buildIndex > 0)
            {
                SceneManager.LoadSceneAsync(buildIndex, LoadSceneMode.Additive);

            }
            else
            {
                DestroySingleton();
            }
        }
        else
        {
            foreach (var obj in objs)
            {
                if (obj != instance)
                {
                    obj.tutStep = instance.tutStep;
                    obj.tutStepClosed = instance.tutStepClosed;
                    if (!obj.tutStepClosed)
                    {
                        obj.ActivePanel(obj.tutStep);
                    }
                    instance.DestroySingleton();
                }
            }
        }

        // replace all canvas missing context. !recource expensive!

        foreach (var obj in FindObjectsOfType<Canvas>())
        {
            // Any canvas whose name contains Tutorial and has no camera gets the camera named
            // GuiCam, if there is one, and is drawn at sorting order 1000.
            if (obj.name.Contains("Tutorial"))
            {
                if (obj.worldCamera == null)
                {
                    obj.worldCamera = FindObjectsOfType<Camera>().FirstOrDefault(e => e.name.Equals("GuiCam"));
                    obj.planeDistance = 0;
                    obj.sortingOrder = 1000;
                }
            }
        }
    }

    public List<TutorialSteps> GetSceneTutorialSteps()
    {
        if (m_loadedTutorialSteps != null)
        {
            // Returns the live list, not a copy.
            return m_loadedTutorialSteps;
        }

        return new List<TutorialSteps>();
    }

    public TutorialSteps GetSceneTutorialStep(TutorialStep _step)
    {
        if (m_loadedTutorialSteps != null)
        {
           // Yields null when no panel has the step.
           return m_loadedTutorialSteps.FirstOrDefault(e => e.m_currentTutorialStep == _step);
        }

        return new TutorialSteps();
    }
}
