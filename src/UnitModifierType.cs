/// <summary>
/// Which of six unit stats a modifier changes.
/// </summary>
public enum UnitModifierType
{
    AttackFrequency,
    Damage,
    Range,
    MaxHealth,
    CritChance,
    CritDamage
}
