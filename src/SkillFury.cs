/*
 * Start sets the cooldown to the full volley time. It then builds a damage with full direct and
 * half splash values and hands it to the SkillRage on the object named prefab_skill_rage, which
 * uses it instead of its own.
 */
using System;
using UnityEngine;

public class SkillFury : SkillBase
{
    private Damage damage = new Damage();
    public int amountOfShots;
    public float durationBetweenShots;
    public float radiusAOE;

    public void Start()
    {
        actionCoolDownDuration = durationBetweenShots * amountOfShots;
        SetupDamage();
        UpgradeRage();
    }

    private void SetupDamage()
    {
        // Example: effective damage 10–20 gives splash 5–10 and direct 10–20.
        damage.damageAOELow = (int) Math.Round(self.effectiveDamage.damageLow / 2f);
        damage.damageAOEHigh = (int) Math.Round(self.effectiveDamage.damageHigh / 2f);
        damage.damageLow = self.effectiveDamage.damageLow;
        damage.damageHigh = self.effectiveDamage.damageHigh;
        damage.AOERadius = radiusAOE;
    }

    private void UpgradeRage()
    {
        GameObject.Find("prefab_skill_rage").GetComponent<SkillRage>().UpgradeToFury(damage);
    }
}
