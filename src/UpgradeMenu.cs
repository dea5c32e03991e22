/*
 * Runs an upgrade purchase screen through a static Instance set in Awake. Upgrade buttons register
 * themselves and queue purchases with a price, which adds up in CreditSpendSoFar and enables undo
 * and confirm. Confirm takes the total from the player's standard currency and lets each queued
 * button buy its points. Back and undo reset every tagged button and restore points. Selecting a
 * group clears all pending state and shows only that group's menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UpgradeMenu : MonoBehaviour {
    [Header("References")]
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Button undoButton;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private List<UpgradeGroupButton> menuGroupButtons = new List<UpgradeGroupButton>();
    [SerializeField]
    private GameObject menuHighlight;
    [SerializeField]
    private UpgradeMenuTooltip tooltip;

    public GameObject[] buttons1;

    // Unique instance of this object
    public static UpgradeMenu Instance { get; set; }

    /// <summary>
    /// Purchases waiting for confirmation in the current group; a button appears at most once.
    /// </summary>
    private readonly List<UpgradeButton> upgradesToBuy = new List<UpgradeButton>(84);
    public List<UpgradeButton> allUpgradeButtons = new List<UpgradeButton>(84);
    public int CreditSpendSoFar { get; private set; }

    /// <summary>
    /// Prevents the three button listeners from being added twice across repeated enables;
    /// OnDisable removes them and clears it.
    /// </summary>
    private bool registeredToButtonCallbacks = false;

    public void AddUpgradeButton(UpgradeButton button) {
        if (!allUpgradeButtons.Contains(button))
            allUpgradeButtons.Add(button);
    }
    public void AddUpgradeToBuy(UpgradeButton button, int price) {
        if (!upgradesToBuy.Contains(button))
            upgradesToBuy.Add(button);

        // The price is added on every call, even when the button was already queued, so two calls
        // for one button count its price twice.
        CreditSpendSoFar += price;

        undoButton.interactable = true;
        confirmButton.interactable = true;
    }
    public void ShowTooltipForUpgradeTier(UpgradeType type, int tierSelected) {
        if (!tooltip.gameObject.activeInHierarchy) // Turn on tooltip
            tooltip.gameObject.SetActive(true);

        tooltip.ChangeText(type, tierSelected);
    }
    /// <summary>
    /// Switching group drops queued purchases and the running total without calling
    /// ResetUpgradeButtons, and empties allUpgradeButtons so the new group's buttons must register
    /// again.
    /// </summary>
    public void SelectGroup(UpgradeGroupType groupType) {
        CreditSpendSoFar = 0;
        upgradesToBuy.Clear();
        allUpgradeButtons.Clear();
        undoButton.interactable = false;
        confirmButton.interactable = false;
        HideTooltip();

        int menuCount = menuGroupButtons.Count;
        for (int i = 0; i < menuCount; i++) {
            UpgradeGroupButton current = menuGroupButtons[i];

            if (groupType == current.groupType) {
                // Moves the highlight onto the chosen group's button while the loop hides every
                // other group's menu.
                menuHighlight.transform.position = current.transform.position;
                current.menu.SetActive(true);
            }
            else
                current.menu.SetActive(false);
        }
    }
    private void Awake() {
        Instance = this;
        CreditSpendSoFar = 0;
    }
    private void Start() {
        // Gathered once at Start, so only active objects tagged smiley at that moment are reset
        // later.
        buttons1 = GameObject.FindGameObjectsWithTag("smiley");
    }
    private void OnEnable() {
        HideTooltip();
        if (!registeredToButtonCallbacks) {
            backButton.onClick.AddListener(ResetUpgradeButtons);
            undoButton.onClick.AddListener(ResetUpgradeButtons);
            confirmButton.onClick.AddListener(ConfirmUpgrades);

            registeredToButtonCallbacks = true;
        }
    }
    public void BackButton(){
        SceneManager.LoadScene("MainMenu");

    }

    private void OnDisable() {
        if (registeredToButtonCallbacks) {
            backButton.onClick.RemoveListener(ResetUpgradeButtons);
            undoButton.onClick.RemoveListener(ResetUpgradeButtons);
            confirmButton.onClick.RemoveListener(ConfirmUpgrades);

            registeredToButtonCallbacks = false;
        }
    }

    private void HideTooltip() {
        tooltip.gameObject.SetActive(false);
    }

    public void ResetUpgradeButtons() {
        HideTooltip();
        // Each tagged object must carry an UpgradeButton, or GetComponent gives null and the call
        // throws.
        foreach (var upgrade in buttons1) {
            upgrade.GetComponent<UpgradeButton>().ResetButtons();
        }
		upgradesToBuy.Clear();
		CreditSpendSoFar = 0;
		Debug.Log("Reset");

		foreach (UpgradeButton button in allUpgradeButtons) {
            // Passing true asks each registered button to set up its upgrade points again after
            // the pending purchases are dropped.
            button.SetupUpgradePoints(true);
        }
        
        undoButton.interactable = false;
        confirmButton.interactable = false;
    }

    public void ConfirmUpgrades() {
        // The total is converted to uint before subtracting, so a spend of 150 from 1000 leaves
        // 850; a negative total makes Convert throw before any upgrade is bought.
        GameGlobals.PlayerProfile.uniqueGameData.StandardCurrency -= System.Convert.ToUInt32(CreditSpendSoFar);

        for (int i = 0; i < upgradesToBuy.Count; i++) {
            upgradesToBuy[i].BuyUnlockedPoints();
        }

        
        upgradesToBuy.Clear();
        CreditSpendSoFar = 0;
        undoButton.interactable = false;
        confirmButton.interactable = false;
    }
}
