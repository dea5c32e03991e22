/*
 * Holds the spend-point effect prefab that SkillPointSlot spawns through this singleton's
 * instance.
 */
using UnityEngine;

public class SpendAnimationReference : Singleton<SpendAnimationReference>
{
    public GameObject m_spendPointAnimation;
    
}
