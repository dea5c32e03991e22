/// <summary>
/// Converts between the in-game HeroName and the hero enum stored in PlayerProfileData progress, in
/// both directions. Scarlett, Ragnar, Alari and XTerminate map one to one. ToHero has no case for
/// HeroName.Larry, so Larry and any other value without a case throw ArgumentOutOfRangeException.
/// The same applies to unmatched values in ToHeroName.
/// </summary>
public static class HeroEnumExtensions {
    public static PlayerProfileData.UniqueGameData.HeroesProgress.Hero ToHero(this HeroName upgradeType)
    {
        switch (upgradeType)
        {
            case HeroName.Scarlett:
                return PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Scarlett;
                
            case HeroName.Ragnar:
                return PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Ragnar;
                
            case HeroName.Alari:
                return PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Alari;
                
            case HeroName.XTerminate:
                return PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Xterminate;
                     
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
    
    public static HeroName ToHeroName(this PlayerProfileData.UniqueGameData.HeroesProgress.Hero upgradeType)
    {
        switch (upgradeType)
        {
            case PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Scarlett:
                return HeroName.Scarlett;
                
            case PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Ragnar:
                return HeroName.Ragnar;
                
            case PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Alari:
                return HeroName.Alari;
                
            case PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Xterminate:
                return HeroName.XTerminate;
                
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
