/*
 * Once the base has stored the hero, finds the scene's Alari_Elemental and readies it with that
 * hero.
 */
using JetBrains.Annotations;
using UnityEngine;

public class SkillFrostGuardian : SkillBase
{
    private Alari_Elemental Elemental;

	public override void SetReady([NotNull] HeroBase _self)
	{
		base.SetReady(_self);

        Elemental = FindObjectOfType<Alari_Elemental>();
        Elemental.SetReady(self);
    }
}
