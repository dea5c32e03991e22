using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One tutorial step of a TTPManagement list: what it shows, what the player must press, and
/// the tip it hands to the TipManager before or after it.
/// </summary>
[Serializable]
public class TTPReferences
{
	// The unit a PopupUnitDisplay in the step's window shows.
	public TypeDefinition generalType;
	public TowerType towerType;
	public EnemyType enemyType;
	public HeroName heroType;

	public GameObject infoWindow1;
	public GameObject infoWindow2;
	public GameObject infoWindow3;

	public Button targetButton;
	public EventTrigger targetEventTrigger;
	// With isDynamicButtonOverTag the target is looked up at run time by this tag.
	public string dynamicButtonTag;
	public bool isDynamicButtonOverTag;
	// Any touch completes the step.
	public bool overAllTouch;
	public bool timeFreeze;
	// Seconds game time is held at 0; below 0 turns the hold off.
	public float stopDelayTime = -1f;
	public string locoKey;
	public Transform fingörsTarget;

	public int tipIndex;
	public TipOrder tipOrder;
}
