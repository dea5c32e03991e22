using UnityEngine;

/// <summary>
/// Carries the hero card levels and the stat growth per card level from the menu into the levels,
/// so it is kept across scene loads. Each level above 1 multiplies damage and health once more.
/// </summary>
public class CardLevelTransfer : Singleton<CardLevelTransfer>
{
    public float DamageMultiplier = 1.1f;
    public float HealthMultiplier = 1.1f;

    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The hero's card level in the save.
    /// </summary>
    public int RequestHeroLevel(HeroName hero)
    {
        switch (hero)
        {
            case HeroName.Scarlett:
                return mySave.save.ScarlettLevel;
            case HeroName.Ragnar:
                return mySave.save.RagnarLevel;
            case HeroName.Alari:
                return mySave.save.AlariLevel;
            case HeroName.XTerminate:
                return mySave.save.XterminateLevel;
            case HeroName.Larry:
                return mySave.save.LarryLevel;
            default:
                return 1;
        }
    }
}
