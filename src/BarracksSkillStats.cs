using System;

// Barracks branch A skill Self Destruct; the other barracks skills have their own files.
[Serializable]
public class SelfDestructStats : TowerSkillStats
{
    public override string Name => m_name;
    public string m_name = "Self Destruct";

    public override void ShowStats()
    {
    }
}
