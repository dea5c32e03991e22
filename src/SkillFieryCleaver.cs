using UnityEngine;

public sealed class SkillFieryCleaver : SkillBase
{
    private readonly Damage damage = new Damage();

    // The cleaver is the hero's level 3 skill, added after this one, so it is looked up in Start.
    public void Start()
    {
        // The damage passed on is a new, empty Damage object from this class.
        GameObject.Find("prefab_skill_cleaver").GetComponent<SkillCleaver>().UpgradeToFieryCleaver(damage);
    }
}
