/*
 * Start overwrites the owning hero's armor stat with 30.
 */
using UnityEngine;

public class SkillKneePaddings : SkillBase
{
    public void Start()
    {
        self.Stats.armor = 30;
    }
}
