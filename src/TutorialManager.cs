/*
 * Adapts the step-driven tutorial base to a level with a barracks trigger and a reinforcement
 * trigger. Start enables the barracks trigger, hides the reinforcement trigger, then runs the base
 * start sequence. UI buttons choose where the step list begins: Yes starts at step 1 and No jumps
 * to step 9. The wave buttons advance the index only from steps 1 and 3. An enemy entering the
 * active barracks trigger also advances the step and can unlock a tower.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;

public class TutorialManager : TTPManagement {

	public Collider m_barrackTrigger;
	public Collider m_reinforcementTrigger;


	public override void DuplicateManager () {
		foreach (TutorialManager duplicate in FindObjectsOfType (typeof(TutorialManager)) as TutorialManager[]) {
			if (duplicate && Singleton<TTPManagement>.instance != duplicate) {
				if (Singleton<TTPManagement>.instance.gameObject != duplicate.gameObject)
					continue;
			}
		}
	}

	public override void Init () {
	}

	public override void TriggerFired (Collider _other) {
		if (_other.gameObject.tag.Equals ("enemy") && m_barrackTrigger.gameObject.activeSelf) {
			m_barrackTrigger.gameObject.SetActive (false);
			m_eventIndex++;
			// Once the step reaches 5, the tower in slot 3 of the current difficulty's settings
			// becomes allowed.
			if (m_eventIndex >= 5) {
				GameGlobals.levelSession.LevelSettings.m_difficult [(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult]
					.m_towerSettings [3].m_towerAllowed = true;
			}
		}
	}

	protected override IEnumerator Start () {
		if (m_barrackTrigger != null) {
			m_barrackTrigger.gameObject.SetActive (true);
		} else {
			Debug.LogWarning ("Barrack Trigger not set");
		}

		if (m_reinforcementTrigger != null) {
			m_reinforcementTrigger.gameObject.SetActive (false);
		} else {
			Debug.LogWarning ("Reinforcement Trigger not set");
		}

		return base.Start ();
	}

	public void Button_InitNewTutorialPart () {
		if (FindObjectOfType<TipManager> () != null) {
			OverallTouchInput ();
		}
	}

	public void Button_Yes () {
		StartEvent ();
	}

	public void Button_No () {
		m_tutorialFirstCheckWindow.SetActive (false);

		m_eventIndex = 9;
		StartEventList ();
	}

	public override void StartEvent () {
		FillMenuTextField ();

		m_eventIndex = 1;
		// If the step loop is already running, only the index changes and no second coroutine
		// starts.
		StartEventList ();

		if (m_tutorialFirstCheckWindow != null)
			m_tutorialFirstCheckWindow.SetActive (false);
		
		if (m_menuInformationWindow != null)
			m_menuInformationWindow.SetActive (true);

		GameObject cameraObject = GameObject.FindGameObjectWithTag ("CameraAnchor");
		if (cameraObject != null) {
			cameraObject.GetComponent<OrbitCamera> ().m_canPlanetMove = false;
		}

	}

	public void WaveButtonAktive () {
		if (m_eventIndex == 1)
			m_eventIndex++;
	}

	public void WaveButtonAktiveAgain () {
		if (m_eventIndex == 3)
			m_eventIndex++;
	}
}
