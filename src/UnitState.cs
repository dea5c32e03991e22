/// <summary>
/// A unit's current activity: idle, moving, melee, shooting or special attack.
/// </summary>
public enum UnitState
{
    Idle,
    MovingToDestination,
    MeleeTargetAcquired,
    EngagedInMelee,
    Shooting,
    SpecialAttackPhase
}
