using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the tips as a second TTPManagement list. A tip is shown only once a tutorial step points
/// m_eventIndex at it (tipIndex); an index at or past the end shows none. Tips that wait on a tower
/// spot or a purchase are completed by TowerPlacement.
/// </summary>
public class TipManager : TTPManagement
{
	/// <summary>
	/// Another TTPManagement list (the tutorial) may hold the singleton; this one runs beside it.
	/// </summary>
	public override void DuplicateManager ()
	{
	}

	protected override IEnumerator Start ()
	{
		m_eventIndex = m_events.Count;
		while (m_eventIndex >= m_events.Count)
			yield return new WaitForFixedUpdate ();

		StartEventList ();
	}

	bool HasCurrentTip ()
	{
		return m_eventIndex >= 0 && m_eventIndex < m_events.Count && m_events [m_eventIndex] != null;
	}

	/// <summary>
	/// A tip about this tower type ends when that tower is bought.
	/// </summary>
	public override void TowerWasBought (TowerType type)
	{
		if (HasCurrentTip ()
			&& m_events [m_eventIndex].generalType == TypeDefinition.Tower
			&& m_events [m_eventIndex].towerType == type)
			ButtonListener ();
	}

	/// <summary>
	/// A tip whose third window is a tower spot ends when a tower spot is tapped.
	/// </summary>
	public override void TowerPlacementClicked ()
	{
		if (HasCurrentTip ()
			&& m_events [m_eventIndex].infoWindow3 != null
			&& m_events [m_eventIndex].infoWindow3.GetComponent<TowerPlacement> () != null)
			ButtonListener ();
	}

	/// <summary>
	/// Called as a tip ends: a tutorial waiting on this tip (tipOrder Before) may go on.
	/// </summary>
	public override void CustomActionByButtonListenerReset ()
	{
		foreach (TTPManagement manager in FindObjectsOfType<TTPManagement> ()) {
			if (manager == this || manager.m_eventIndex >= manager.m_events.Count || manager.m_events [manager.m_eventIndex] == null)
				continue;

			TTPReferences step = manager.m_events [manager.m_eventIndex];
			if (step.tipOrder == TipOrder.Before && step.tipIndex == m_eventIndex)
				manager.m_beforActionWasFinished = true;
		}
	}
}
