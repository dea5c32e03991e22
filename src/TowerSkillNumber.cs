/// <summary>
/// Skill slot of a level 4 tower; TowerInterface casts the slot index 0..2 to these values.
/// </summary>
public enum TowerSkillNumber
{
    Skill1,
    Skill2,
    Skill3
}
