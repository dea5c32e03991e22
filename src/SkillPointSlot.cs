/*
 * Shows a skill-point slot as bought, unlocked or locked by activating exactly one of its first
 * three child objects, and remembers which state it is in. A change from Unlocked to Bought also
 * spawns the spend-point effect from SpendAnimationReference.
 */
using UnityEngine;

public class SkillPointSlot : MonoBehaviour
{
    private void Start()
    {
       GetIcons();
    }

    public GameObject bought;
    public GameObject unlocked;
    public GameObject locked;
    /// <summary>
    /// The slot starts Locked, so calling SetBought before any SetUnlocked shows the bought child
    /// without the effect.
    /// </summary>
    private SkillPointSlot.SlotState state = SkillPointSlot.SlotState.Locked;

    private void GetIcons()
    {
        // Start overwrites any inspector values with children 0, 1 and 2, so sibling order decides
        // which object is which.
        bought = transform.GetChild(0).gameObject;
        unlocked = transform.GetChild(1).gameObject;
        locked = transform.GetChild(2).gameObject;
    }

    public Vector3 m_offsetForAnimationSpendPoint;
    public void SetBought()
    {
        if (state == SkillPointSlot.SlotState.Unlocked)
        {
            state = SkillPointSlot.SlotState.Bought;
            PlayBoughtAnimation();
        }
       

        bought.SetActive(true);
        unlocked.SetActive(false);
        locked.SetActive(false);
    }

    public void SetUnlocked()
    {
        state = SkillPointSlot.SlotState.Unlocked;
        bought.SetActive(false);
        unlocked.SetActive(true);
        locked.SetActive(false);
    }

    public void SetLocked()
    {
        state = SkillPointSlot.SlotState.Locked;
        bought.SetActive(false);
        unlocked.SetActive(false);
        locked.SetActive(true);

    }


    private void PlayBoughtAnimation()
    {
        PoolingManager.spawn(SpendAnimationReference.instance.m_spendPointAnimation, transform.position + m_offsetForAnimationSpendPoint, Quaternion.identity);
        
    }

    private enum SlotState
    {
        Bought,
        Unlocked,
        Locked
    }
}
