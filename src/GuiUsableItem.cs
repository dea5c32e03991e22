/*
 * Drives one item slot in an item tray: an icon, a count label, a toggle, and a radial cooldown
 * fill. Initialize must bind the ItemBehaviour and the tray before the slot is used. It subscribes
 * to the behaviour's execute, cancel and cooldown events. OnEnable and OnDisable add and remove
 * those handlers, and flags keep each one attached at most once. Switching the toggle on starts
 * the behaviour and switching it off cancels it; execution or cancellation closes the tray. A
 * cooldown disables the toggle, and Update empties the fill over real time before re-enabling it.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuiUsableItem : MonoBehaviour
{
	[Header("References")]
	[SerializeField]
	private Image iconImage;

	[SerializeField]
	private Text itemCount;

	[SerializeField]
	private Toggle toggle;

	[SerializeField]
	private Image cooldownImage;

	[Header("Settings")]
	[SerializeField]
	private Color itemCountEnabled = Color.white;

	[SerializeField]
	private Color itemCountDisabled = Color.red;

	private readonly Color visibleColor = new Color(1f, 1f, 1f, 1f);

	private readonly Color invisibleColor = new Color(1f, 1f, 1f, 0f);

	private ItemBehaviour itemBehaviour;

	/// <summary>
	/// Reused to click the toggle off from code in SetInteractable.
	/// </summary>
	private PointerEventData onPointerClickFakeEvent;

	/// <summary>
	/// Shared guard between Initialize and OnEnable/OnDisable. If OnEnable runs before Initialize,
	/// itemBehaviour is still null there, so the subscription happens in Initialize instead.
	/// </summary>
	private bool registeredToItemBehaviourEvents;

	private bool registeredToOnToggleValueChanged;

	private GuiItemTray guiItemTray;

	private uint currentItemCount;

	private ColorBlock toggleColors;

	private float animateCooldownDuration;

	private float animateCooldownStartTime;

	private float animateCooldownEndTime;

	/// <summary>
	/// True while a cooldown runs; SetInteractable keeps the toggle off during that time.
	/// </summary>
	private bool animateCooldown;

	public void Initialize([NotNull] ItemBehaviour itemBehaviourToUse, [NotNull] GuiItemTray guiItemTrayParent, [NotNull] ToggleGroup toggleGroupToUse, [NotNull] Sprite iconToUse)
	{
		itemBehaviour = itemBehaviourToUse;
		guiItemTray = guiItemTrayParent;
		toggle.group = toggleGroupToUse;
		iconImage.sprite = iconToUse;
		cooldownImage.fillAmount = 0f;
		if (!registeredToItemBehaviourEvents)
		{
			itemBehaviour.onExecute += CloseItemTray;
			itemBehaviour.onExecutionCanceled += CloseItemTray;
			itemBehaviour.onCooldownStart += StartCooldownAnimation;
			registeredToItemBehaviourEvents = true;
		}
	}

	public void SetInteractable(bool interactable)
	{
		// The click comes first because Toggle ignores clicks once it is not interactable.
		// Switching it off fires OnToggleValueChanged, which cancels the behaviour.
		if (!interactable && toggle.isOn)
		{
			toggle.OnPointerClick(onPointerClickFakeEvent);
		}
		// The argument only caps the result. For example, true during a cooldown, with a count of
		// 0 or with the tray closed still leaves the toggle off. guiItemTray must already be set
		// by Initialize.
		toggle.interactable = interactable && !animateCooldown && guiItemTray.IsItemTrayOpen && currentItemCount != 0;
	}

	public void SetItemCount(uint itemCountToSet)
	{
		currentItemCount = itemCountToSet;
		itemCount.text = currentItemCount.ToString();
		itemCount.color = ((currentItemCount > 0) ? itemCountEnabled : itemCountDisabled);
		// The null check covers counts set before Initialize; then only the label and colour
		// change.
		if (guiItemTray != null && guiItemTray.IsItemTrayOpen)
		{
			SetInteractable(currentItemCount != 0);
		}
	}

	private void Awake()
	{
		onPointerClickFakeEvent = new PointerEventData(EventSystem.current);
		// A working copy of the toggle colours, edited and written back by SetToggleColors.
		toggleColors = toggle.colors;
	}

	private void OnEnable()
	{
		if (!registeredToOnToggleValueChanged)
		{
			toggle.onValueChanged.AddListener(OnToggleValueChanged);
			registeredToOnToggleValueChanged = true;
		}
		if (!registeredToItemBehaviourEvents && itemBehaviour != null)
		{
			itemBehaviour.onExecute += CloseItemTray;
			itemBehaviour.onExecutionCanceled += CloseItemTray;
			itemBehaviour.onCooldownStart += StartCooldownAnimation;
			registeredToItemBehaviourEvents = true;
		}
	}

	private void OnDisable()
	{
		if (registeredToOnToggleValueChanged)
		{
			toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
			registeredToOnToggleValueChanged = false;
		}
		if (registeredToItemBehaviourEvents && itemBehaviour != null)
		{
			itemBehaviour.onExecute -= CloseItemTray;
			itemBehaviour.onExecutionCanceled -= CloseItemTray;
			itemBehaviour.onCooldownStart -= StartCooldownAnimation;
			registeredToItemBehaviourEvents = false;
		}
	}

	private void Update()
	{
		if (animateCooldown)
		{
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			if (realtimeSinceStartup < animateCooldownEndTime)
			{
				// Example: a 4 s cooldown started at 10 s; at 11 s the progress is 0.25 and the
				// fill is 0.75. A zero duration never reaches the division, because the current
				// time is not below the end time.
				AnimateCooldown((realtimeSinceStartup - animateCooldownStartTime) / animateCooldownDuration);
				return;
			}
			AnimateCooldown(1f);
			animateCooldown = false;
			// Re-enabling still depends on the tray being open and the count being non-zero.
			SetInteractable(interactable: true);
		}
	}

	private void StartCooldownAnimation(float cooldownDuration)
	{
		animateCooldownDuration = cooldownDuration;
		// realtimeSinceStartup is unaffected by Time.timeScale, so the cooldown runs even while
		// the game is paused.
		animateCooldownStartTime = Time.realtimeSinceStartup;
		animateCooldownEndTime = animateCooldownStartTime + animateCooldownDuration;
		animateCooldown = true;
		SetInteractable(interactable: false);
	}

	private void AnimateCooldown(float time)
	{
		cooldownImage.fillAmount = 1f - time;
	}

	private void CloseItemTray()
	{
		if (guiItemTray.IsItemTrayOpen)
		{
			guiItemTray.CloseItemTray();
		}
	}

	private void OnToggleValueChanged(bool toggled)
	{
		SetToggleColors(toggled);
		if (toggled)
		{
			itemBehaviour.Start();
		}
		else
		{
			itemBehaviour.Cancel();
		}
	}

	private void SetToggleColors(bool toggled)
	{
		// On: the normal and highlighted tints are opaque and the pressed tint is transparent; off
		// reverses this.
		toggleColors.normalColor = (toggled ? visibleColor : invisibleColor);
		toggleColors.highlightedColor = (toggled ? visibleColor : invisibleColor);
		toggleColors.pressedColor = (toggled ? invisibleColor : visibleColor);
		toggle.colors = toggleColors;
	}
}
