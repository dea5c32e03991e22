/*
 * Serializable tower-skill stats with three attack-speed values and a display name, which Name
 * returns; ShowStats has an empty body.
 */
using System;

[Serializable]
public class DrunkenFrenzyStats : TowerSkillStats
{
    public override string Name => m_name;
    public int attackSpeedIncrease1 = 10;
    public int attackSpeedIncrease2 = 20;
    public int attackSpeedIncrease3 = 30;
    public string m_name = "Drunken Frenzy";

    public override void ShowStats()
    {

    }
}
