/*
 * Serializable tower-skill stats with three drone counts (2, 3 and 4) and a display name, which
 * Name returns; ShowStats is empty.
 */
using System;

[Serializable]
public class ScavengerStats : TowerSkillStats
{
    public override string Name => m_name;
    public int numberOfDrones1 = 2;
    public int numberOfDrones2 = 3;
    public int numberOfDrones3 = 4;
    public string m_name = "Scavenger";

    public override void ShowStats()
    {

    }
}
