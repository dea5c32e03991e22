/*
 * Drives a step-by-step tutorial from a list of step records, as a singleton that survives scene
 * loads. The NewEvent coroutine waits for each step's preconditions, then fills the step's text,
 * hooks ButtonListener onto its button or event trigger, and disables other selectables. Each
 * frame, Update keeps the step's windows open, moves the pointer finger onto its target and
 * handles time freezing. When the target is used, ButtonListener undoes that setup and advances
 * m_eventIndex, which releases NewEvent to set up the next step. Subclasses add behaviour through
 * the empty virtual hooks.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TTPManagement : Singleton<TTPManagement> {
	public List<TTPReferences> m_events = new List<TTPReferences> ();

	[Header("FlusState Manager REference")]
	public FluxMenuStateManager m_fluxStateManager;

	/// <summary>
	/// Handle of the running NewEvent coroutine. StartEventList checks it so that only one step
	/// loop runs.
	/// </summary>
	protected Coroutine m_coroutine;

	[Header("References for TutorialManager")]
	public Transform m_fingörs;
	public Transform m_fingörsTarget;
	public Button m_noButton;
	public Button m_yesButton;
	public GameObject m_menuInformationWindow;
	Text m_menuTextField;
	public GameObject m_tutorialFirstCheckWindow;
	public GameObject m_tutorialNickNameChangerWindow;
	public InputField m_nickNameInputField;
	private bool firstStart = true;
	public int m_eventIndex;
	/// <summary>
	/// Index of the last step NewEvent finished setting up. It starts far below any valid index, so
	/// step 0 is not mistaken for already done.
	/// </summary>
	int m_lastEventIndex = -1000;
	public List<TipHelper> m_tipHelperTutorial;
	/// <summary>
	/// Selectables that SetOtherButtonsNonInteractable turned off, so that ResetInteractableButtons
	/// re-enables exactly those.
	/// </summary>
	List<Selectable> m_buttonsToReset;

	[Header("First indicator")]
	public Button m_optionButton;
	PopupManager m_popupManager;

	int tutorialProgress = 0;
	/// <summary>
	/// NewEvent waits for this to become true on a Before step, then clears it for the next one.
	/// </summary>
	public bool m_beforActionWasFinished;

	protected bool m_iAmPopupManager;


	protected override void Awake () {
		base.Awake ();
		DontDestroyOnLoad(this);
		m_buttonsToReset = new List<Selectable> ();
	}

	/// <summary>
	/// Waits while the option button is visible, then for one second on the time manager's clock,
	/// before showing the first-check window or starting the step list.
	/// </summary>
	protected virtual IEnumerator Start () {
		while (m_optionButton != null && m_optionButton.gameObject.activeSelf)
			yield return new WaitForFixedUpdate ();

		yield return new WaitForSecondsTimeManager (1);
		m_eventIndex = 0;
		if (firstStart && m_tutorialFirstCheckWindow != null)
			m_tutorialFirstCheckWindow.SetActive (true);

		else if (m_tutorialFirstCheckWindow != null) {
			m_tutorialFirstCheckWindow.SetActive (false);
			if (tutorialProgress != m_eventIndex) {
				m_eventIndex = tutorialProgress;
				StartEventList ();
			}
		} else {
			StartEventList ();
			Debug.LogWarning ("no FirstCheckWindow");
		}
		firstStart = false;
	}

	void PlayFabLoginCalls_OnLoginSuccess (string path) {
		m_tutorialNickNameChangerWindow.SetActive (true);
	}

	protected virtual void Update () {
		TTPEventHandler ();
	}

	/// <summary>
	/// Runs every frame for the current step. It returns early once the index reaches the list
	/// count.
	/// </summary>
	void TTPEventHandler () {
		if (m_events == null || m_eventIndex >= m_events.Count || m_events [m_eventIndex] == null)
			return;

		if (m_fingörs != null && m_fingörsTarget != null) {
			// The position is rewritten only when x or y differ, but the whole target position is
			// copied.
			if (!Mathf.Approximately (m_fingörs.transform.position.x, m_fingörsTarget.position.x) ||
				!Mathf.Approximately (m_fingörs.transform.position.y, m_fingörsTarget.position.y))
				m_fingörs.transform.position = m_fingörsTarget.position;
		}

		if (m_events [m_eventIndex].overAllTouch) {
			if (Input.GetMouseButtonDown (0) ||
				(Input.touchCount > 0 &&
					Input.GetTouch (0).phase == TouchPhase.Began))
				OverallTouchInput ();
		}

		// The step's windows are re-activated every frame while the step lasts, and
		// PopupWindowOpen is called each time.
		if (m_events [m_eventIndex].infoWindow1 != null) {
			m_events [m_eventIndex].infoWindow1.SetActive (true);
			PopupWindowOpen();
		}

		if (m_events [m_eventIndex].infoWindow2 != null) {
			m_events [m_eventIndex].infoWindow2.SetActive (true);
			PopupWindowOpen();
		}

		// A third window that carries a TowerPlacement is neither opened here nor closed in
		// CloseWindows.
		if (m_events [m_eventIndex].infoWindow3 != null && !SetWhenThridWindowNotIsAGameObjectTowerPlacementAllowed()) {
			m_events [m_eventIndex].infoWindow3.SetActive (true);
			PopupWindowOpen();
		}

		if (m_events [m_eventIndex].isDynamicButtonOverTag)
			StartCoroutine (GetTagAndSetButtonTrigger ());

		if (m_events [m_eventIndex].timeFreeze) {
			if (TimeManager.instance.GetSet_ScaleTimeGame > 0)
				TimeManager.instance.GetSet_ScaleTimeGame = 0f;
		}

		// A non-negative delay counts down in frame time: game time stays at 0 until the delay
		// reaches 0, then returns to 1. With 0.5 and frames of 0.2 seconds, the values 0.3 and 0.1
		// keep time stopped, and -0.1 restores it. After that the negative value skips this block.
		if (m_events [m_eventIndex].stopDelayTime >= 0) {
			m_events [m_eventIndex].stopDelayTime -= Time.deltaTime;
			if (m_events [m_eventIndex].stopDelayTime <= 0) {
				TimeManager.instance.GetSet_ScaleTimeGame = 1;
			} else
				TimeManager.instance.GetSet_ScaleTimeGame = 0;
		}

	}

	/// <summary>
	/// True only when the step's third window exists and has a TowerPlacement component.
	/// </summary>
	bool SetWhenThridWindowNotIsAGameObjectTowerPlacementAllowed () {
		bool tempIsAGameOjbect = false;

		if (m_events [m_eventIndex].infoWindow3 != null && m_events [m_eventIndex].infoWindow3.GetComponent<TowerPlacement> () != null)
			tempIsAGameOjbect = true;

		return tempIsAGameOjbect;
	}

	/// <summary>
	/// Polls every physics step on the object with the step's tag and stores any EventTrigger or
	/// Button it finds. Only a found Button ends the loop.
	/// </summary>
	IEnumerator GetTagAndSetButtonTrigger () {
		GameObject targetObject = GameObject.FindGameObjectWithTag (m_events [m_eventIndex].dynamicButtonTag);
		object target = null;

		while (target == null) {
			target = targetObject.GetComponent<EventTrigger> ();
			if (target != null)
				m_events [m_eventIndex].targetEventTrigger = (EventTrigger)target;
			
			target = targetObject.GetComponent<Button> ();
			if (target != null)
				m_events [m_eventIndex].targetButton = (Button)target;

			yield return new WaitForFixedUpdate ();
		}
	}

	public virtual void StartEvent () {
	}

	bool ReadyCheckForNextStep () {
		return false;
	}

	/// <summary>
	/// Does nothing while a handle is stored, so repeated calls start no second step loop.
	/// </summary>
	protected void StartEventList () {
		if (m_coroutine == null)
			m_coroutine = StartCoroutine(NewEvent());
	}

	/// <summary>
	/// Each pass first waits until m_eventIndex moves off the last set-up step. It then waits for
	/// popups, a Before tip, the GUI and the target controls, and finally wires the step.
	/// </summary>
	public virtual IEnumerator NewEvent () {
		while (m_eventIndex < m_events.Count) {
			while (m_eventIndex == m_lastEventIndex)
				yield return new WaitForFixedUpdate ();

			// The first pass only looks up the popup manager. Later passes wait 0.2 seconds, then
			// wait for any popup not owned by this object to close.
			if (m_popupManager == null)
				m_popupManager = FindObjectOfType<PopupManager> ();
			else {
				yield return new WaitForSecondsTimeManager (0.2f);
				while (m_popupManager.m_popupActive && !m_iAmPopupManager)
					yield return new WaitForFixedUpdate ();
			}

			// Hands the tip index to the TipManager and holds the step until
			// m_beforActionWasFinished is set.
			if (m_events [m_eventIndex].tipOrder == TipOrder.Before) {
				if (Singleton<TTPManagement>.CheckInstanceExist())
					FindObjectOfType<TipManager> ().m_eventIndex = m_events [m_eventIndex].tipIndex;
				while (m_beforActionWasFinished == false)
					yield return new WaitForFixedUpdate ();
				
				m_beforActionWasFinished = false;
			}
				
			if (m_fluxStateManager != null)
				while (!m_fluxStateManager.IsGuiRdy())
					yield return new WaitForFixedUpdate ();

			if (!m_events [m_eventIndex].overAllTouch) {
				if (m_events [m_eventIndex].targetButton != null)
					while (!(m_events [m_eventIndex].targetButton.isActiveAndEnabled))
						yield return new WaitForFixedUpdate ();

				if (m_events [m_eventIndex].targetEventTrigger != null)
					while (!(m_events [m_eventIndex].targetEventTrigger.isActiveAndEnabled))
						yield return new WaitForFixedUpdate ();
			}

			// Waits until GetTagAndSetButtonTrigger, started from Update, has stored a control.
			if (m_events [m_eventIndex].isDynamicButtonOverTag)
				while (m_events [m_eventIndex].targetButton == null && m_events [m_eventIndex].targetEventTrigger == null)
					yield return new WaitForFixedUpdate ();

			// delay is added to schow Target not directly
			yield return new WaitForSecondsTimeManager (0.35f);


			FillMenuTextField ();
			AddEventForButton (m_events, m_eventIndex);
			AddEventForEventTrigger (m_events, m_eventIndex);

			SetOtherButtonsNonInteractable (m_events [m_eventIndex].targetButton);
			// Recording this index makes the next pass wait until m_eventIndex is changed.
			m_lastEventIndex = m_eventIndex;
		}
	}

	/// <summary>
	/// Takes the first Text under the first window, including inactive children, and fills it with
	/// the localized string for the step's key, turning &lt;br&gt; into line breaks. Without a
	/// window, the previously found text field is reused.
	/// </summary>
	protected void FillMenuTextField () {
		if (m_events [m_eventIndex].infoWindow1 != null)
			m_menuTextField = m_events [m_eventIndex].infoWindow1.GetComponentsInChildren<Text> (true) [0];
		
		if (m_events [m_eventIndex].locoKey != null && !m_events [m_eventIndex].locoKey.Equals ("") && m_menuTextField != null) {
			m_menuTextField.text = LanguageManager.Instance.GetTextValue (m_events [m_eventIndex].locoKey);
			m_menuTextField.text = m_menuTextField.text.Replace ("<br>", "\n");
		}
	}

	protected void OverallTouchInput () {
		ButtonListener ();
	}

	/// <summary>
	/// When the step has a target, disables every other interactable selectable except the yes/no
	/// buttons, the PopupManager layer and one named object. Each disabled selectable is remembered
	/// for restoring.
	/// </summary>
	void SetOtherButtonsNonInteractable (Selectable _targetButton) {
		if (m_events [m_eventIndex].targetButton != null || m_events [m_eventIndex].targetEventTrigger != null) {
			foreach (Selectable button in Selectable.allSelectables) {
				if (button != _targetButton && 
					button.interactable &&
					button != m_yesButton &&
					button != m_noButton && 	
					button.gameObject.layer != LayerMask.NameToLayer ("PopupManager") &&
					!button.gameObject.name.Equals ("StarsModeEasy")) {

					   
					m_buttonsToReset.Add (button);
					button.interactable = false;
				}
			}
		}
	}

	private void ResetInteractableButtons () {
		if (m_buttonsToReset != null) {
			foreach (Selectable button in  m_buttonsToReset) {
				button.interactable = true;
			}
			m_buttonsToReset.Clear ();
		}
	}

	/// <summary>
	/// Completes the current step, unless a popup not owned by this object is open. It restores
	/// game time, closes the step's windows, re-enables buttons, unhooks listeners, runs the
	/// subclass hook and any After tip, then advances the index. On the last step the index stays
	/// put and SceneSwitchWaiter is started instead.
	/// </summary>
	public void ButtonListener () {
		if (m_popupManager != null)
			if (m_popupManager.m_popupActive && !m_iAmPopupManager)
				return;
			
		if (m_events [m_eventIndex].timeFreeze)
			TimeManager.instance.GetSet_ScaleTimeGame = 1;

		if (m_events [m_eventIndex].stopDelayTime >= 0)
			TimeManager.instance.GetSet_ScaleTimeGame = 1;

		CloseWindows ();
		ResetInteractableButtons ();

		RemoveEventFromButton (m_events, m_eventIndex);
		RemoveEventFromEventTrigger (m_events, m_eventIndex);

		CustomActionByButtonListenerReset ();

		TipManagerAfterActionChecker ();


		if (m_eventIndex < m_events.Count - 1) {
			m_eventIndex++;
		} else
			StartCoroutine (SceneSwitchWaiter ());
	}

	/// <summary>
	/// Completes a step like the parameterless overload and is called by EventTrigger entries, but
	/// it skips CustomActionByButtonListenerReset.
	/// </summary>
	public void ButtonListener (BaseEventData baseEvent) {
		if (m_popupManager != null)
			if (m_popupManager.m_popupActive && !m_iAmPopupManager)
				return;

		if (m_events [m_eventIndex].timeFreeze)
			TimeManager.instance.GetSet_ScaleTimeGame = 1;

		if (m_events [m_eventIndex].stopDelayTime >= 0)
			TimeManager.instance.GetSet_ScaleTimeGame = 1;

		CloseWindows ();
		ResetInteractableButtons ();

		RemoveEventFromButton (m_events, m_eventIndex);
		RemoveEventFromEventTrigger (m_events, m_eventIndex);

		TipManagerAfterActionChecker ();

		if (m_eventIndex < m_events.Count - 1) {
			m_eventIndex++;
		} else
			StartCoroutine (SceneSwitchWaiter ());
	}

	void CloseWindows () {
		if (m_events [m_eventIndex].infoWindow1 != null)
			m_events [m_eventIndex].infoWindow1.SetActive (false);

		if (m_events [m_eventIndex].infoWindow2 != null)
			m_events [m_eventIndex].infoWindow2.SetActive (false);

		if (m_events [m_eventIndex].infoWindow3 != null && !SetWhenThridWindowNotIsAGameObjectTowerPlacementAllowed())
			m_events [m_eventIndex].infoWindow3.SetActive (false);
	}

	void TipManagerAfterActionChecker () {
		switch (m_events [m_eventIndex].tipOrder) {
		case TipOrder.Before:
			break;
		case TipOrder.After:
			// An After tip is handed over only when its index does not exceed the TipManager's
			// event count.
			if (FindObjectOfType<TipManager> () != null
				&& m_events [m_eventIndex].tipIndex <= FindObjectOfType<TipManager> ().m_events.Count)
				FindObjectOfType<TipManager> ().m_eventIndex = m_events [m_eventIndex].tipIndex;
			break;
		case TipOrder.None:
			break;
		}
	}

	/// <summary>
	/// Waits while the index still points at the last step, then adds one to it.
	/// </summary>
	IEnumerator SceneSwitchWaiter () {
		while (m_eventIndex == m_events.Count - 1)
			yield return new WaitForFixedUpdate ();

		m_eventIndex++;
	}

	/// <summary>
	/// Delegate added to the target button's onClick and removed again in RemoveEventFromButton.
	/// </summary>
	UnityAction m_actions;

	void AddEventForButton (List<TTPReferences> _destination, int _listIndex) {

		m_fingörsTarget = _destination [_listIndex].fingörsTarget;
		if (_destination [_listIndex].targetButton != null) {
			m_actions += ButtonListener;
			_destination [_listIndex].targetButton.onClick.AddListener (m_actions);
		}

	}

	/// <summary>
	/// Last entry added to an EventTrigger, kept so that this same instance can be removed.
	/// </summary>
	EventTrigger.Entry m_eventTriggerEntry;

	void AddEventForEventTrigger (List<TTPReferences> _destination, int _listIndex) {
		m_fingörsTarget = _destination [_listIndex].fingörsTarget;
		if (_destination [_listIndex].targetEventTrigger != null) {
			m_eventTriggerEntry = new EventTrigger.Entry ();
			m_eventTriggerEntry.eventID = EventTriggerType.PointerClick;
			UnityAction<BaseEventData> _actions = new UnityAction<BaseEventData> (ButtonListener);
			m_eventTriggerEntry.callback.AddListener (_actions);
			_destination [_listIndex].targetEventTrigger.triggers.Add (m_eventTriggerEntry);
		}
	}

	void RemoveEventFromButton (List<TTPReferences> _destination, int _listIndex) {
		if (_destination [_listIndex].targetButton != null && m_actions != null) {

			_destination [_listIndex].targetButton.onClick.RemoveListener (m_actions);
			m_actions -= ButtonListener;
		}
	}

	void RemoveEventFromEventTrigger (List<TTPReferences> _destination, int _listIndex) {
		if (_destination [_listIndex].targetEventTrigger != null && m_eventTriggerEntry != null)
			_destination [_listIndex].targetEventTrigger.triggers.Remove (m_eventTriggerEntry);
	}

	public void SubmitNickName () {
	}

	void NickChangeResult () {
	}

	public static void OnNickNameChange () {
	}

	/// <summary>
	/// Empty hooks for subclasses. The base class calls CustomActionByButtonListenerReset and
	/// PopupWindowOpen during its step handling.
	/// </summary>
	public virtual void TriggerFired (Collider _other) {
	}

	public virtual void CustomActionByTrigger () {
	}


	public virtual void CustomActionByButtonListenerReset () {
	}

	public virtual void TowerPlacementClicked () {
	}

	public virtual void TowerWasBought (TowerType type) {
	}

	public virtual void PopupWindowOpen () {
	}
}
