/*
 * Drives one node of the upgrade tree. The node reads its saved tier from the player profile and
 * shows it as point objects; each click queues the next tier with the menu, and BuyUnlockedPoints
 * later writes the new total back. Unlocking a node fills its connecting line, redraws its saved
 * points and then tries every button in leadsTo, so unlocking spreads down the tree as far as
 * saved tiers and star requirements allow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    public UpgradeMenu upgradeMenu;
    public UpgradeButton[] leadsTo;
    public int starsRequiredToUnlock;
    public UpgradeType type;

    private SpriteRenderer myRenderer;

    public Sprite inactiveFrame;
    public Sprite activeFrame;

    private Transform childy;
    private SpriteRenderer childyRenderer;
    public Sprite priceTagInactive;
    public Sprite priceTagActive;

    //Point stuff
    int points, unlockedPoints;
    public List<GameObject> pointObjects;
    public Sprite pointBought;
    public Sprite pointUnlocked;
    public GameObject buyUpgradeVFX;

    public GameObject visibleLine;

    public bool startUnlocked;

    private void Awake()
    {
        // Expects the frame renderer on child 0, the price tag on child 1 and a Button on this
        // object, which later code reads without null checks.
        myRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        childy = gameObject.transform.GetChild(1);
        childyRenderer = childy.GetComponent<SpriteRenderer>();

        if (startUnlocked)
        {
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }

        // Clicks reach TryToUnlockUpgrade through this listener; OnMouseDown only handles them when no Button is present.
        GetComponent<Button>().onClick.AddListener(TryToUnlockUpgrade);
    }

    void Start()
    {

    }

    void OnMouseDown()
    {
        if (GetComponent<Button>() == null)
            TryToUnlockUpgrade();
    }

    /// <summary>
    /// Each enable reloads the saved tier and resets the line fill, so the tree rebuilds from the
    /// profile, and registers the button with the menu, whose undo rebuilds registered buttons.
    /// </summary>
    private void OnEnable()
    {
        upgradeMenu.AddUpgradeButton(this);

        if (visibleLine != null)
        {
            visibleLine.GetComponent<Image>().fillAmount = 0;
        }

        // This turns interactable off again, so startUnlocked only takes effect through the Unlock
        // call below.
        SetToInitalState();

        if (startUnlocked)
            Unlock();
    }

    public void SetToInitalState()
    {
        points = UpgradeFunctions.GetUpgradeTier(type);
        unlockedPoints = 0;

        GetComponent<Button>().interactable = false;

        for (int i = 0; i < pointObjects.Count; i++)
        {
            pointObjects[i].SetActive(false);
        }
    }

    public void ResetButtons()
    {
        foreach (GameObject obj in pointObjects)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Rereads the saved tier, drops any queued points and redraws them at once. With a saved tier
    /// the children are offered unlock; otherwise Lock resets them, and that reset does not reach
    /// their own children.
    /// </summary>
    public void SetupUpgradePoints(bool onReset = false)
    {
        RemoveAllPoints();

        points = UpgradeFunctions.GetUpgradeTier(type);
        unlockedPoints = 0;

        for (int i = 0; i < points; i++)
        {
            pointObjects[i].SetActive(true);
        }

        //set interactable to next buttons.
        if (points > 0)
            UnlockNextButtons(onReset);
        else
            LockNextbutton();
    }

    private void RemoveAllPoints()
    {
        for (int i = 0; i < pointObjects.Count; i++)
        {
            pointObjects[i].SetActive(false);
        }
    }

    public void TryToUnlockUpgrade()
    {
        // Example: a saved tier of 2 plus one queued point gives 3, the index of the fourth tier.
        int targetTier = points + unlockedPoints;

        if (UpgradeFunctions.CanBuyUpgrade(type, targetTier))
        {
            upgradeMenu.ShowTooltipForUpgradeTier(type, targetTier);
            UnlockUpgrade(targetTier);
        }
        else
        {
            // On failure the tooltip shows the last held tier, clamped to 0 when nothing is held.
            upgradeMenu.ShowTooltipForUpgradeTier(type, Mathf.Max(0, targetTier - 1));
        }
    }

    void UnlockUpgrade(int tier)
    {
        // The first point on an empty node opens the next buttons before anything is bought.
        if(points + unlockedPoints == 0)
        {
            UnlockNextButtons();
        }

        unlockedPoints++;

        AddPointToButton();

        int upgradePrice = UpgradeFunctions.GetPriceForUpgrade(type, tier);
        upgradeMenu.AddUpgradeToBuy(this, upgradePrice);
    }

    void AddPointToButton()
    {
        int lastPointIndex = points + unlockedPoints - 1;
        pointObjects[lastPointIndex].SetActive(true);
    }

    void UnlockNextButtons(bool onReset = false)
    {
        foreach (UpgradeButton button in leadsTo)
            button.TryToUnlock(onReset);
    }

    void LockNextbutton()
    {
        foreach (UpgradeButton button in leadsTo)
            button.Lock();
    }

    public void TryToUnlock(bool onReset=false)
    {
        if(UpgradeFunctions.CanUnlockButton(this))
            Unlock(onReset);
    }

    void Lock()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        SetToInitalState();
    }

    void Unlock(bool onReset=false)
    {
        // Unity cannot start coroutines on an inactive object, so an inactive button stays locked
        // and its children are not reached.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        GetComponent<Button>().interactable = true;
        if (visibleLine != null)
        {
            if (onReset)
            {
                visibleLine.GetComponent<Image>().fillAmount = 1;
                StartCoroutine(AnimateInitialisation(onReset));
            }
            else
            {
                StartCoroutine(FillLine(onReset));
            }

        }
        else
        {
            StartCoroutine(AnimateInitialisation(onReset));
        }
    }

    IEnumerator FillLine(bool onReset=false)
    {
        float fillAmount = 0;

        while (fillAmount < 1)
        {
            // Steps of 0.3 reach 0.3, 0.6, 0.9 and 1.2, so the line fills in four frames; Image
            // clamps the last value to 1.
            fillAmount += 0.3f;

            visibleLine.GetComponent<Image>().fillAmount = fillAmount;

            yield return null;
        }

        StartCoroutine(AnimateInitialisation(onReset));
    }

    IEnumerator AnimateInitialisation(bool onReset=false)
    {
        for (int i = 0; i < points; i++)
        {
            pointObjects[i].SetActive(true);
            pointObjects[i].GetComponent<Image>().sprite = pointBought;

            yield return new WaitForSecondsTimeManager(0.01f);
        }

        // Only a node with a saved tier passes the unlock on, so the children of an unbought node
        // stay locked.
        if (points > 0)
        {
            UnlockNextButtons(onReset);
        }
    }

    public void BuyUnlockedPoints()
    {
        Debug.Log("bought");
        // Saves the total as a tier count, which ToTier rejects above five.
        UpgradeFunctions.SaveTierForUpgrade(type, points + unlockedPoints);

        StartCoroutine(AnimateBuyingPoints(points, unlockedPoints));
    }

    /// <summary>
    /// Example: fromPoint 2 and amount 2 turn indices 2 and 3 to the bought sprite 0.2 seconds
    /// apart, and each one spawns the buy effect.
    /// </summary>
    IEnumerator AnimateBuyingPoints(int fromPoint, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            int pointIndex = fromPoint + i;

            ChangePointToBought(pointIndex);

            yield return new WaitForSecondsTimeManager(0.2f);
        }
    }

    void ChangePointToBought(int tier)
    {
        Debug.Log("bought");
        pointObjects[tier].GetComponent<Image>().sprite = pointBought;

        Instantiate(buyUpgradeVFX, pointObjects[tier].transform.position, Quaternion.identity);

    }

}
