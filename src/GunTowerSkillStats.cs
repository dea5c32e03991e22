/*
 * Four tower skill stats types, each overriding Name to return its serialized m_name field. The
 * tower skill tooltip shows this Name.
 */
using System;

// Gun tower skills (branch A: Massacre, Voidfire Munition; branch B: Overpowered Shot, Pain Maker).
[Serializable]
public class MassacreStats : TowerSkillStats
{
    public override string Name => m_name;
    /// <summary>
    /// Serialized, so a name stored in the asset replaces this default text.
    /// </summary>
    public string m_name = "Massacre";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class VoidfireMunitionStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Voidfire Munition";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class OverPoweredShotStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Overpowered Shot";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class PainMakerStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Pain Maker";

    public override void ShowStats()
    {
    }
}
