/// <summary>
/// Tower kinds of the old save code; mySave indexes UnlockedTowers (20 slots) by these values.
/// </summary>
public enum TowerName
{
    LightningTower,
    BarricadeTower,
    LaserTower,
    ImplosionTower,
    RocketTower,
    FlameTower,
    ArcTower,
    MolotowTower,
    MachineGunTower,
    FreezeTower,
    CatapultTower,
    WreckerTower,
    DeathRayTower,
    MineTower,
    BombTower,
    PoisonTower,
    GaussTower,
    SuicideTower,
    TeslaTower,
    BarrackTower
}
