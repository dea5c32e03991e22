/*
 * Start calls ActivateStrongHeaded only when the owning hero is a HeroRagnar. Other heroes are
 * left unchanged.
 */
using UnityEngine;

public class SkillStrongHeaded : SkillBase
{
    private void Start()
    {
        HeroRagnar ragnar = self as HeroRagnar;
        if (ragnar != null)
        {
            ragnar.ActivateStrongHeaded();
        }
    }
}
