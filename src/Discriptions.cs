/// <summary>
/// Enumerates identifiers for tutorial steps, tips and info pop-ups, with None first, so it is the
/// zero value and the default of any unassigned field of this type. Underlying values follow
/// declaration order, so inserting or reordering members changes the number of every member that
/// follows.
/// </summary>
public enum Discriptions
{
    None,
    SelectSpotTower_Guntower,
    SelectGunTower,
    TowerTowerCost,
    CallWaveButtonOne,
    ShallNotPass,
    SelectHeroDirect,
    SelectHeroIndirect,
    MoveHero,
    UseSpecialSkill,
    SelectSpotTower_Barrack,
    SelectBarrack,
    BarrackUnitsSelect,
    BarrackUnitsMove,
    BarrackUnitsPlacement,
    SelectReinforcments,
    PlaceReinforcments,
    SelectSpotTower_Mage,
    SelectMage,
    TipPyhsicalArmor,
    SelectSpotTower_Rocket,
    SelectRocket,
    TipSplashdamage,
    TipLaserBombardementSelection,
    TipLaserBombardementPlacement,
    PopUpInfoTowerGunTower,
    PopUpInfoEnemieThorkWarrior,
    PopUpInfoHeroScarlett,
    PopUpInfoTowerBarracks,
    PopUpInfoEnemieThorkRaider,
    PopUpInfoTowerMageTower,
    PopUpInfoTowerRocketTower,
    PopUpInfoReinforcements,
    TutorialTowerGuntowerBuild,
    TipCallWave02,
    TutorialMoveHero,
    TutorialTowerBarracksBuild,
    TutorialReinforcements,
    TutorialTowerMageTowerBuild,
    TutorialBombardementLaser,
    TutorialCongratsFinishedTutorial01,
}
