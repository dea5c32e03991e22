/// <summary>
/// Indexes per-tower lists by its integer value (tutorial tip counters, level tower settings), so
/// the order must not change.
/// </summary>
public enum TowerType
{
    GunTower,
    RocketTower,
    Technomancer,
    Barracks
}
