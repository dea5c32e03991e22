using UnityEngine;

public sealed class SkillFieryCleaver : SkillBase
{
    private readonly Damage damage = new Damage();

    public override void SetReady(HeroBase _self)
    {
        base.SetReady(_self);

        // The damage passed on is a new, empty Damage object from this class.
        GameObject.Find("prefab_skill_cleaver").GetComponent<SkillCleaver>().UpgradeToFieryCleaver(damage);
    }
}
