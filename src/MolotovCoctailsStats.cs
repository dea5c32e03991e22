/*
 * Serializable tower-skill stats with three damage tiers, a seconds count, a cooldown and a
 * display name, which Name returns; ShowStats is empty.
 */
using System;

[Serializable]
public class MolotovCoctailsStats : TowerSkillStats
{
    public override string Name => m_name;
    public int totalDamage1 = 10;
    public int totalDamage2 = 20;
    public int totalDamage3 = 30;
    public int amountOfSeconds = 4;
    public int cooldownTime = 45;
    public string m_name = "Molotov Coctail";

    public override void ShowStats()
    {

    }
}
