/*
 * Builds a slide-out tray of usable-item buttons, one per active item setting, and animates it
 * open or closed whenever a toggle changes. Awake creates the buttons keyed by item id, and Start
 * links them to the level session's item behaviours and current inventory counts, then pads the
 * layout so the toggle and the bounce do not cover items. A toggle change records an animation
 * start time in real time, and Update drives AnimateItemTray each frame until the end time. Items
 * are disabled as soon as closing starts but enabled only once opening has finished, and inventory
 * updates from the listener interface refresh the counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ToggleGroup))]
public class GuiItemTray : MonoBehaviour, PlayerProfileGuiUpdater.IGuiInventoryUpdateListener
{
    [Header("References")]
    [SerializeField] private LevelSession levelSession;
    [SerializeField] private RectTransform itemTrayToggleMainRectTransform;
    [SerializeField] private Toggle itemTrayToggle;
    [SerializeField] private LayoutGroup layoutGroupToPopulate;
    [SerializeField] private GameObject guiUsableItemPrefab;

    [Header("Settings")]
    [SerializeField] private SlideDirection slideDirection;
    [SerializeField] private float overslideLength = 32.0f;

    [Header("Slide Animation Settings")]
    [SerializeField] private RectTransform rectTransformToAnimate;
    [SerializeField] private float slideAnimationDuration = 0.65f;
    [SerializeField] private AnimationCurve slideAnimationCurve = new AnimationCurve();
    [SerializeField] private float overslideBounceAnimationDuration = 0.35f;
    [SerializeField] private AnimationCurve overslideBounceAnimationCurve = new AnimationCurve();
    /// <summary>
    /// Reused for CloseItemTray so the close goes through the toggle's own click handling, whose
    /// value change then reaches OnItemTrayToggle like a user click.
    /// </summary>
    private PointerEventData onPointerClickFakeEvent;
    private ToggleGroup toggleGroup;
    /// <summary>
    /// Keeps the handler from being added twice across repeated enable cycles.
    /// </summary>
    private bool registeredToOnItemTrayToggle;

    private Dictionary<HashedIdentifier, GuiUsableItem> guiUsableItems;

    /// <summary>
    /// Animation state below is set by StartAnimateItemTray and read by Update and AnimateItemTray.
    /// </summary>
    private Vector2 anchoredPosition;
    private bool isVerticalSlide;
    private float slideLength;
    private float slideTime;
    private float slideTimeScalar;
    private float overslideTimeScalar;
    private float animationDuration;
    private float animationStartTime;
    private float animationEndTime;
    /// <summary>
    /// Normalized progress, 0 closed and 1 fully open; it persists between animations so a toggle
    /// reversed mid-slide continues from the current spot.
    /// </summary>
    private float currentAnimationInterpolateTime;
    private bool animateOpen;
    private bool animateItemTray;

    public enum SlideDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3
    }

    /// <summary>
    /// True only when the last request was to open and that animation has finished.
    /// </summary>
    public bool IsItemTrayOpen => animateOpen && !animateItemTray;

    public void CloseItemTray()
    {
        // Does nothing when the tray is already off.
        if (itemTrayToggle.isOn)
            itemTrayToggle.OnPointerClick(onPointerClickFakeEvent);
    }

    private void Awake()
    {
        toggleGroup = GetComponent<ToggleGroup>();
        onPointerClickFakeEvent = new PointerEventData(EventSystem.current);
        // Runs in Awake so the dictionary exists before Start and before any inventory update
        // arrives.
        PopulateLayoutGroup();
    }

    private void Start()
    {
        // Initialization must come before disabling, since the buttons are only set up here; the
        // tray starts closed, so all items start non-interactable.
        InitializeLayoutGroup();
        AdjustLayoutPaddingForSlideSpaceing();
        SetUsableItemsInteractable(false);
    }

    private void OnEnable()
    {
        if (!registeredToOnItemTrayToggle)
        {
            itemTrayToggle.onValueChanged.AddListener(OnItemTrayToggle);
            registeredToOnItemTrayToggle = true;
        }
    }

    private void OnDisable()
    {
        if (registeredToOnItemTrayToggle)
        {
            itemTrayToggle.onValueChanged.RemoveListener(OnItemTrayToggle);
            registeredToOnItemTrayToggle = false;
        }
    }

    private void PopulateLayoutGroup()
    {
        IReadOnlyList<ItemSettings.ItemSetting> allSortedItemSettings = ItemSettings.ActiveItemSettingsSorted;
        int allItemSettingsCount = allSortedItemSettings.Count;
        guiUsableItems = new Dictionary<HashedIdentifier, GuiUsableItem>(allItemSettingsCount);
        for (int currencyIndex = 0; currencyIndex < allItemSettingsCount; currencyIndex++)
        {
            HashedIdentifier itemId = allSortedItemSettings[currencyIndex].ItemId;
            GameObject itemObj = Instantiate(guiUsableItemPrefab, layoutGroupToPopulate.transform, false);
            itemObj.name = itemId.ToString();
            GuiUsableItem guiUsableItem = itemObj.GetComponent<GuiUsableItem>();
            // Keyed by ItemId; a later setting with the same id would replace the earlier entry in
            // the dictionary.
            guiUsableItems[itemId] = guiUsableItem;
        }
    }

    private void InitializeLayoutGroup()
    {
        var levelSessionItemBehaviours = levelSession.ItemBehaviours;
        IReadOnlyList<ItemSettings.ItemSetting> allSortedItemSettings = ItemSettings.ActiveItemSettingsSorted;
        int allSortedItemSettingsCount = allSortedItemSettings.Count;
        for (int allSortedItemSettingsIndex = 0; allSortedItemSettingsIndex < allSortedItemSettingsCount; allSortedItemSettingsIndex++)
        {
            ItemSettings.ItemSetting itemSetting = allSortedItemSettings[allSortedItemSettingsIndex];
            HashedIdentifier itemId = itemSetting.ItemId;
            ItemBehaviour itemBehaviour = levelSessionItemBehaviours.GetItemBehaviour(itemId);
            // Uses the same ActiveItemSettingsSorted list as PopulateLayoutGroup, so every id
            // looked up here has a button.
            guiUsableItems[itemId].Initialize(itemBehaviour, this, toggleGroup, itemSetting.Icons.IconBig);
            guiUsableItems[itemId].SetItemCount(GameGlobals.PlayerProfile.uniqueGameData.inventory.GetItemCount(itemId));
        }
    }

    private void AdjustLayoutPaddingForSlideSpaceing()
    {
        float sizeOfToggle;
        switch (slideDirection)
        {
            case SlideDirection.Up:
                sizeOfToggle = itemTrayToggleMainRectTransform.rect.height;
                break;
            case SlideDirection.Down:
                sizeOfToggle = itemTrayToggleMainRectTransform.rect.height;
                break;
            case SlideDirection.Left:
                sizeOfToggle = itemTrayToggleMainRectTransform.rect.width;
                break;
            case SlideDirection.Right:
                sizeOfToggle = itemTrayToggleMainRectTransform.rect.width;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Half the toggle's size plus the overslide, on the side the tray slides away from; with a
        // toggle 80 high and overslide 32, Up adds 40 + 32 = 72 to bottom padding. It adds to the
        // existing padding, so it relies on running once.
        int paddingToAdd = Mathf.RoundToInt(sizeOfToggle * 0.5f + overslideLength);
        switch (slideDirection)
        {
            case SlideDirection.Up:
                layoutGroupToPopulate.padding.bottom += paddingToAdd;
                break;
            case SlideDirection.Down:
                layoutGroupToPopulate.padding.top += paddingToAdd;
                break;
            case SlideDirection.Left:
                layoutGroupToPopulate.padding.right += paddingToAdd;
                break;
            case SlideDirection.Right:
                layoutGroupToPopulate.padding.left += paddingToAdd;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnItemTrayToggle(bool toggle)
    {
        if (toggle == false)
            SetUsableItemsInteractable(toggle);

        StartAnimateItemTray(toggle);
    }

    private void StartAnimateItemTray(bool openItemTray)
    {
        anchoredPosition = rectTransformToAnimate.anchoredPosition;
        isVerticalSlide = slideDirection == SlideDirection.Up || slideDirection == SlideDirection.Down;
        // The main slide stops overslideLength short of the full size, and the bounce phase covers
        // the rest.
        slideLength = isVerticalSlide
            ? rectTransformToAnimate.rect.height - overslideLength
            : rectTransformToAnimate.rect.width - overslideLength;

        // With durations 0.65 and 0.35: total 1.0, slideTime 0.65, slideTimeScalar about 1.54 and
        // overslideTimeScalar about 2.86, so progress 0.65 feeds 1.0 into the slide curve.
        animationDuration = slideAnimationDuration + overslideBounceAnimationDuration;
        slideTime = slideAnimationDuration / animationDuration;
        slideTimeScalar = animationDuration / slideAnimationDuration;
        overslideTimeScalar = animationDuration / overslideBounceAnimationDuration;
        animateOpen = openItemTray;

        // Backdates the start so motion continues from the current progress: opening from 0.4 over
        // 1 s starts 0.4 s in; closing from 0.4 counts 0.6 s elapsed, so Update computes (end -
        // now) / 1 = 0.4 at once.
        float animateFromTime = animationDuration * (animateOpen ? currentAnimationInterpolateTime : 1.0f - currentAnimationInterpolateTime);

        // Real time ignores Time.timeScale, so the tray still animates while the game is paused.
        animationStartTime = Time.realtimeSinceStartup - animateFromTime;
        animationEndTime = animationStartTime + animationDuration;
        animateItemTray = true;
    }

    private void Update()
    {
        if (animateItemTray == false)
            return;

        float currentTime = Time.realtimeSinceStartup;
        if (currentTime < animationEndTime)
        {
            // Opening, progress rises from the start time; closing, it falls toward 0 at the end
            // time.
            currentAnimationInterpolateTime = animateOpen
                ? (currentTime - animationStartTime) / animationDuration
                : (animationEndTime - currentTime) / animationDuration;
            AnimateItemTray(currentAnimationInterpolateTime);
        }
        else
        {
            // Snaps to the exact end value, since the last frame usually lands past the end time.
            currentAnimationInterpolateTime = animateOpen ? 1.0f : 0.0f;
            AnimateItemTray(currentAnimationInterpolateTime);
            animateItemTray = false;

            // Enabling only after a full open keeps items from being used while the tray is still
            // moving.
            if (animateOpen)
                SetUsableItemsInteractable(true);
        }
    }

    private void AnimateItemTray(float time)
    {
        float anchoredPositionValue;
        // Before slideTime the slide curve, rescaled to its own phase, covers slideLength; after
        // it the bounce curve adds up to overslideLength. With the numbers above, progress 0.8
        // gives bounce input (0.8 - 0.65) * 2.86, about 0.43.
        if (time <= slideTime)
        {
            anchoredPositionValue = slideAnimationCurve.Evaluate(time * slideTimeScalar) * slideLength;
        }
        else
        {
            anchoredPositionValue =
                slideLength + overslideBounceAnimationCurve.Evaluate((time - slideTime) * overslideTimeScalar) *
                overslideLength;
        }

        // Down and Left move toward negative anchored coordinates.
        if (slideDirection == SlideDirection.Down || slideDirection == SlideDirection.Left)
            anchoredPositionValue = -anchoredPositionValue;

        // Only the slide axis is written; the other axis keeps the value read in
        // StartAnimateItemTray.
        if (isVerticalSlide)
            anchoredPosition.y = anchoredPositionValue;
        else
            anchoredPosition.x = anchoredPositionValue;

        rectTransformToAnimate.anchoredPosition = anchoredPosition;
    }

    private void SetUsableItemsInteractable(bool interactable)
    {
        // Requires PopulateLayoutGroup to have run, since the dictionary is created there.
        foreach (KeyValuePair<HashedIdentifier, GuiUsableItem> guiUsableItemKeyValue in guiUsableItems)
        {
            guiUsableItemKeyValue.Value.SetInteractable(interactable);
        }
    }

    void PlayerProfileGuiUpdater.IGuiInventoryUpdateListener.OnInventoryUpdate(HashedIdentifier itemId,
        uint itemCount)
    {
        // Counts of items the tray does not show, or that arrive before Awake, are ignored.
        if (guiUsableItems != null && guiUsableItems.TryGetValue(itemId, out GuiUsableItem guiUsableItem))
        {
            guiUsableItem.SetItemCount(itemCount);
        }
    }
}
