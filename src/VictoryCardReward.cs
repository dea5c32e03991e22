/*
 * Drives the victory card reveal: each mouse release flips the next card, draws a random loot card
 * from the pool, grants its stack and shows the amount. Once all cards are flipped, Update enables
 * the continue and ad buttons, and the public GetBonusLoot grants an extra fifth of each recorded
 * amount. Start decides whether this is a first clear of the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VictoryCardReward : MonoBehaviour
{
    private ShowAd showAd;
    [SerializeField]private List<GameObject> cards = new List<GameObject>();
    [SerializeField] private Button button;
    [SerializeField] private Button adWatchButton;

    private List<GameObject> currentCards = new List<GameObject>();
    private List<int> currentLoot = new List<int>();
    [SerializeField] private LootPool lootPool;

    private GameObject card;
    /// <summary>
    /// Index of the next card to flip; reaching cards.Count shows the buttons, and the extra
    /// increment stops Update from doing anything more.
    /// </summary>
    private int i = 0;
    
    private bool rotate;
    bool firstTimeClear;

    private void Start()
    {
       showAd = GameObject.Find("AdManager").GetComponent<ShowAd>();
       
        // currentInt is used one-based here; a level not yet unlocked marks a first clear and is
        // unlocked in the save.
        if (mySave.save.unlockedLevels[mySave.save.currentInt - 1] == false)
        {
            firstTimeClear = true;
            mySave.save.unlockedLevels[mySave.save.currentInt - 1] = true;
            return;
        }
        if (mySave.save.unlockedLevels[mySave.save.currentInt - 1] == true)
        {
            firstTimeClear = false;
        }
    }

    private void Update()
    {
        if (i == cards.Count)
        {
            button.gameObject.SetActive(true);
            adWatchButton.gameObject.SetActive(true);
            i++;
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {

            if (i < cards.Count)
            {
                
                TurnCard();
                i++;
            }
        }

    }

    private void TurnCard()
    {
       
        // Range with int bounds excludes the maximum, so lootType is 0 or 1.
        int lootType = UnityEngine.Random.Range(0,2);
        card = lootPool.GetSingleCard(lootType);
        currentCards.Add(card);
        cards[i].transform.GetChild(0).GetComponent<Image>().material = card.transform.GetChild(0).GetComponent<Renderer>().material;
        cards[i].GetComponent<Animator>().SetBool("rotate",true);
        card.SetActive(true);
        var text = "";
        cards[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().text = text;
        var currentFontSize = cards[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().fontSize * 0.75f;
        
        var randomLootAmount = UnityEngine.Random.Range(1, 6);
        var givenLootAmount = card.GetComponent<cardBehaviourScript>().StackSize;
       
        if (!firstTimeClear)
        {
            // Repeat clears cap the stack at a random 1 to 5 (the int max 6 is exclusive); first
            // clears keep the card's full stack.
            card.GetComponent<cardBehaviourScript>().StackSize = Mathf.Min(randomLootAmount,givenLootAmount);
        }
        card.GetComponent<cardBehaviourScript>().GiveLoot();
        currentLoot.Add(card.GetComponent<cardBehaviourScript>().StackSize);
        
        
        if (firstTimeClear)
        {
            cards[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
                $"<size={currentFontSize}>x</size>" + card.GetComponent<cardBehaviourScript>().StackSize;
            return;
        }

        cards[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
            $"<size={currentFontSize}>x</size>" + Mathf.Min(randomLootAmount, givenLootAmount);
    }

    public void WatchAd()
    {
        showAd.DisplyAd(this);
        adWatchButton.gameObject.SetActive(false);
        
    }

    public void GetBonusLoot()
    {
        for (int i1 = 0; i1 < cards.Count; i1++)
        {
            
            // Bonus is 20% of the granted amount rounded up, e.g. 7 becomes ceil(1.4) = 2.
            currentCards[i1].GetComponent<cardBehaviourScript>().StackSize = Mathf.CeilToInt(currentLoot[i1]*0.2f);
            currentCards[i1].GetComponent<cardBehaviourScript>().GiveLoot();
            cards[i1].transform.GetChild(1).GetChild(0).GetComponent<Text>().text += $"<color=#52FF00>+{currentCards[i1].GetComponent<cardBehaviourScript>().StackSize}</color>";

        }
    }
}
