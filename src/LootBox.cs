/*
 * Deals out a chest's cards one per click. SetReady must run first: it reads the active box type,
 * builds the pack from LootPool and resets the counters. Each mouse release over the box discards
 * a shown card once it is Idle, then, while cards remain, reveals the next card and grants its
 * loot. Once the chest is empty and no card is showing, a release closes the opening popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootBox : MonoBehaviour
{

    [SerializeField] private Text cardCountTxt;
    [SerializeField] private GameObject chestOpeningPopUp;
    [SerializeField] private GameObject[] cardPack;
    [SerializeField] private GameObject cardSpawnPoint;

    private BoxType boxType;
    private LootPool lootPool;

    private GameObject currentActiveCard;

    public Animator boxAnimator;

    private int cardCounter;
    private int packCounter;
    private bool chestEmpty;

    /// <summary>
    /// cardCounter is taken from the built array's length, not from the number passed to BuildPack.
    /// </summary>
    public void SetReady()
    {
        boxType = GetComponent<BoxAnimationBehaviour>().activeBox;
        lootPool = GetComponent<LootPool>();
        chestEmpty = false;
        currentActiveCard = null;
        // Must come before cardPack.Length is read; a box type the switch does not match leaves
        // cardPack as it was.
        BuildCardPack();
        packCounter = 0;
        cardCounter = cardPack.Length;
        cardCountTxt.text = cardCounter.ToString();
        boxAnimator = GetComponent<BoxAnimationBehaviour>().BoxAnimator;

    }

    private void OnMouseOver()
    {
        if (Input.GetMouseButtonUp(0))
        {
            //FLIP CARD BACK
            if (currentActiveCard != null)
            {

                // Only an Idle card is discarded, so a card still playing its spawn animation
                // stays on screen.
                if (currentActiveCard.GetComponent<cardBehaviourScript>().cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    currentActiveCard.GetComponent<cardBehaviourScript>().cardAnimator.SetBool("destroy", true);
                    // Destroy takes effect after this frame, so the reference still compares
                    // non-null below; since its state is still Idle, the same release goes on to
                    // reveal the next card.
                    Destroy(currentActiveCard);
                }
            }

            if (!(chestEmpty))
            {
                if (currentActiveCard != null)
                {
                    //IF CHEST IS OPENED, RETURN MOUSE BUTTON
                    if (!(currentActiveCard.GetComponent<cardBehaviourScript>().cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle")))
                    {
                        // A card still animating blocks a new reveal, so rapid clicks cannot skip
                        // past cards.
                        return;
                    }
                }
                
                //CHEST  OPENING ANIMATION
                boxAnimator.SetTrigger("trigger");
                //BOX CALL CARD
                CallCardFromPack();
                //CHEST CLOSE ANIMATION
                boxAnimator.SetTrigger("trigger");
            }
            else
            {
                // After the last card is discarded, the destroyed card only compares equal to null
                // on a later frame, so closing the popup takes one more release.
                if (currentActiveCard == null)
                {
                    chestOpeningPopUp.SetActive(false);
                }
            }
                
        }

    }

    private void CallCardFromPack()
    {
        // packCounter points at the next unrevealed card and stops advancing once chestEmpty is
        // set.
        currentActiveCard = cardPack[packCounter];
        currentActiveCard.SetActive(true);
        currentActiveCard.GetComponent<cardBehaviourScript>().cardAnimator.SetTrigger("spawn");
        GetLoot(currentActiveCard);

            packCounter++;
            cardCounter--;
        cardCountTxt.text = cardCounter.ToString();

        // With a pack of 4, the fourth call lowers cardCounter from 1 to 0 and marks the chest
        // empty.
        if (cardCounter == 0)
            chestEmpty = true;

    }

    private void GetLoot(GameObject card)
    {
        card.GetComponent<cardBehaviourScript>().GiveLoot();
    }

    private void BuildCardPack()
    {
        switch(boxType)
        {
            case BoxType.basic:
                {cardPack = lootPool.BuildPack(BoxType.basic, 1);
                    return;
                }
            case BoxType.rare:
                {cardPack = lootPool.BuildPack(BoxType.rare, 2);
                    return;
                }
            case BoxType.legendary:
                {cardPack = lootPool.BuildPack(BoxType.legendary, 4);
                    return;
                }
        }
    }

}
