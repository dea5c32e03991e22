/*
 * When CallCard is invoked, shows one random card from LootPool and grants its loot. On a later
 * mouse press, once that card's animator is Idle, it destroys the card, re-enables each child of
 * this object and then deactivates this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootCard : MonoBehaviour
{

    [SerializeField] private LootPool lootPool;
    [SerializeField] private GameObject txtObj;
    /// <summary>
    /// Integer Random.Range excludes the maximum, so exclusiveMax 3 yields index 0, 1 or 2.
    /// </summary>
    [SerializeField] private int exclusiveMax;

    private GameObject card;
    private bool isActive;
    public void CallCard()
    {
        card = lootPool.GetSingleCard(Random.Range(0, exclusiveMax));
        card.SetActive(true);
        card.GetComponent<cardBehaviourScript>().cardAnimator.SetTrigger("spawn");
        card.GetComponent<cardBehaviourScript>().GiveLoot();
        // isActive gates Update so the dismissal runs only once per called card.
        isActive = true;
        Debug.LogError("Please change the animation of the card. The current one is just a placeholder!");

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (card != null)
            {
                if (isActive)
                {
                    if (card.GetComponent<cardBehaviourScript>().cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {

                        card.GetComponent<cardBehaviourScript>().cardAnimator.SetBool("destroy", true);
                        Destroy(card);
                        isActive = false;
                        foreach (Transform child in transform)
                        {
                            child.gameObject.SetActive(true);
                        }
                        gameObject.SetActive(false);

                    }
                }
            }
        }
    }
}
