/*
 * Stat holders for the technomancer's skills and effects, seven classes in all, each a
 * serializable TowerSkillStats. Every one has the same shape: Name returns the serialized m_name
 * field, whose initializer gives the default display name, and ShowStats is overridden.
 */
using System;

// Technomancer skills (branch A: Void Storm, Void Chain; branch B: Fire Ring, Incinerate) and the Void Beam, Melt and Ignite effects.
[Serializable]
public class VoidStormStats : TowerSkillStats
{
    /// <summary>
    /// Name is not a constant. It reads m_name each time, so an inspector or deserialized value
    /// takes the place of the default string.
    /// </summary>
    public override string Name => m_name;
    public string m_name = "Void Storm";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class VoidBeamStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Void Beam";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class VoidChainStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Void Chain";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class FireRingStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Fire Ring";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class IncinerateStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Incinerate";

    public override void ShowStats()
    {
    }
}

/// <summary>
/// Melt and Ignite use the same stats shape as the branch skills, so code that handles
/// TowerSkillStats treats them alike.
/// </summary>
[Serializable]
public class MeltStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Melt";

    public override void ShowStats()
    {
    }
}

[Serializable]
public class IgniteStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Ignite";

    public override void ShowStats()
    {
    }
}
