/// <summary>
/// Upgrade groups: the four tower kinds in TowerType's order, then gameplay, reinforcements and
/// laser.
/// </summary>
public enum UpgradeGroupType
{
    GunTower,
    RocketTower,
    Technomancer,
    Barracks,
    GamePlay,
    Reinforcements,
    Laser
}
