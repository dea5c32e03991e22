/*
 * Keeps the tutorial's bookkeeping: which steps and enemy panels are open, and which tips already
 * own a tip button. Triggers and buttons call EvaluateTutorial or EvaluateEnemyCallback, which
 * toggle panels through TutorialDisplay and record the result here. EvaluateTips and EvaluateEnemy
 * hand out tip buttons that call back into those methods. StartDelayed raises startTut after one
 * second, which TutorialDisplay and the wave triggers wait on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialBase : Singleton<TutorialBase>
{
    public List<TutorialStep> m_ActiveSteps = new List<TutorialStep>();

    public List<EnemyType> m_ActiveStepsEnemys = new List<EnemyType>();
    public List<TipElement> m_tipElements = new List<TipElement>();
    private float timer = 1;
    private bool delayStarted = false;
    public bool startTut = false;

    /// <summary>
    /// Overrides the base Awake with nothing, so whatever the base class does there is skipped.
    /// </summary>
    protected override void Awake()
    {
    }

    public override void Init()
    {
        base.Init();
        m_ActiveSteps = new List<TutorialStep>();
        m_ActiveStepsEnemys = new List<EnemyType>();
        m_tipElements = new List<TipElement>();
    }

    public void StartDelayed()
    {
        delayStarted = true;
        timer = 1.0f;
    }

    void Update()
    {
        if (!delayStarted)
            return;

        // Time.deltaTime follows Time.timeScale, so the one-second delay counts scaled game time.
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            delayStarted = false;
            startTut = true;
        }
    }

    public void AddToActiveList(TutorialStep _step)
    {
        // if not inside
        if (!m_ActiveSteps.Exists(e => e == _step))
        {
            m_ActiveSteps.Add(_step);
        }
    }

    public void RemoveFromActiveList(TutorialStep _step)
    {
        // only the enemy menu step is removed
        if (m_ActiveSteps.Exists(e => e == _step) && _step == TutorialStep.EnemyMenu)
        {
            m_ActiveSteps.Remove(_step);
        }
    }

    /// <summary>
    /// Toggles a step: a step already in m_ActiveSteps is closed, otherwise its panel is opened.
    /// Since RemoveFromActiveList drops only EnemyMenu, other steps stay listed after closing, so a
    /// later call for them goes to DeactivePanel again rather than reopening. None is only ever
    /// opened.
    /// </summary>
    public void EvaluateTutorial(TutorialStep _step)
    {
        if (_step == TutorialStep.None)
        {
            if (TutorialDisplay.instance.ActivePanel(_step))
            {
                AddToActiveList(_step);
            }
        }
        else
        {
            if (m_ActiveSteps.Exists(e => e == _step))
            {
                if(TutorialDisplay.instance.DeactivePanel(_step))
                {
                    RemoveFromActiveList(_step);
                }
            }
            else
            {
                if (TutorialDisplay.instance.ActivePanel(_step))
                {
                    AddToActiveList(_step);
                }
            }
        }
    }

    public void EvaluateTips(TutorialStep _step)
    {
        // Relies on the enum's declared order: only steps from Archer through Villager count as
        // tips.
        if (_step >= TutorialStep.Archer && _step <= TutorialStep.Villager)
        {
            // A step gets at most one tip element, recorded even when no free button is left, so
            // it is not retried later.
            if (!m_tipElements.Exists(e => e.steps.Exists(a => a == _step)))
            {
                TipElement tipElement = new TipElement();
                tipElement.steps.Add(_step);
                m_tipElements.Add(tipElement);
                var button = TutorialTipButtons.instance.SetTipToButton();
                if (button != null)
                {
                    button.onClick.AddListener(() => { EvaluateTutorial(_step); }  );
                }
            }
        }
    }

    public void EvaluateEnemy(EnemyType _enemyType)
    {
            if (!m_tipElements.Exists(e => e.enemy.Exists(a => a == _enemyType)))
            {
                TipElement tipElement = new TipElement();
                tipElement.enemy.Add(_enemyType);
                m_tipElements.Add(tipElement);
                var button = TutorialTipButtons.instance.SetTipToButton();
                if (button != null)
                {
                    button.onClick.AddListener(() => { 
                        EvaluateEnemyCallback(_enemyType); 
                        }
                    );
                }
            }
    }

    public void EvaluateEnemyCallback(EnemyType _enemyType)
    {
        // Nothing in this class removes an enemy from m_ActiveStepsEnemys, so once its panel has
        // opened, later calls take the close branch.
        if (m_ActiveStepsEnemys.Exists(e => e ==_enemyType))
        {
            if(TutorialDisplay.instance.DeactiveEnemyPanel(_enemyType))
            {
                RemoveFromActiveList(TutorialStep.EnemyMenu);
            }
        }
        else
        {
            if (TutorialDisplay.instance.ActiveEnemyPanel(_enemyType))
            {
                AddToActiveList(TutorialStep.EnemyMenu);
                m_ActiveStepsEnemys.Add(_enemyType);
            }
        }
    }
}
