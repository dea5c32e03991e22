/*
 * Stat holders for the four rocket tower skills. Each is a serializable TowerSkillStats whose Name
 * comes from its own m_name field.
 */
using System;

// Rocket tower skills (branch A: It's Nuclear, Hellfire Rockets; branch B: It Burns, Plasma Explosion).
[Serializable]
public class ItsNuclearStats : TowerSkillStats
{
    /// <summary>
    /// Name reads the field on every call, so a value set in the inspector or restored by
    /// serialization replaces the default text.
    /// </summary>
    public override string Name => m_name;
    public string m_name = "It's Nuclear";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class HellfireRocketsStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Hellfire Rockets";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class ItBurnsStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "It Burns";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class PlasmaExplosionStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Plasma Explosion";

    public override void ShowStats()
    {
    }
}
