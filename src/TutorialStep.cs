/// <summary>
/// Tutorial panels and tips. TutorialBase.EvaluateTips hands out a tip button only to the steps from
/// Archer to Villager, which are the tower tips TowerPlacement raises (TipMenu1..4), so they must
/// stay between those two. Enemy lessons do not use this enum; they go by EnemyType.
/// </summary>
public enum TutorialStep
{
    None,
    EnemyMenu,
    Archer,
    TipMenu1,
    TipMenu2,
    TipMenu3,
    TipMenu4,
    Villager,
    Ingame_BuildTowerHere,
    Ingame_CallWaveHere,
    Ingame_OrbitalLaserPath,
    Menu_Options
}
