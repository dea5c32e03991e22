/// <summary>
/// Builds a hero's combat stats from its HeroTemplate (via HeroTemplateHolder) and the level
/// reported by CardLevelTransfer. GetHeroStats starts from template stats[0]. It computes damageLow
/// and maxHealth through UnitStats' level-scaling methods and sets damageHigh to damageLow times
/// 1.4, rounded, e.g. 10 gives 14. The remaining fields are copied unchanged. At level 3 or more,
/// attackFrequency rises by 20% (1.0 becomes 1.2). At level 6 or more, regenTime rises by 20% as
/// well. Each call returns a new UnitStats object. GetHeroName returns the name stored in the
/// template.
/// </summary>
public class HeroManager
{
    private PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress heroProgress;
    private HeroTemplate heroTemplate;
    private int m_heroSlot = 0;

    private const int HeroMaxLevel = 20;

    private HeroName heroName;

    private GlobalLevelEffects globalLevelEffects;

    public HeroManager(HeroName hero)
    {
        heroName = hero;
        heroProgress =  GameGlobals.PlayerProfile.uniqueGameData.heroesProgress.GetProgressForHero(PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Scarlett);
        heroTemplate = HeroTemplateHolder.GetHeroTemplate(hero);
    }

    public HeroManager(HeroName hero, int _heroSlot)
    {
        m_heroSlot = _heroSlot;
        heroName = hero;
        heroProgress = GameGlobals.PlayerProfile.uniqueGameData.heroesProgress.GetProgressForHero(PlayerProfileData.UniqueGameData.HeroesProgress.Hero.Scarlett);
        heroTemplate = HeroTemplateHolder.GetHeroTemplate(hero);
    }

    public UnitStats GetHeroStats() 
    {
        int m_actualLVL = CardLevelTransfer.instance.RequestHeroLevel(heroName);

        UnitStats m_calculatedStats = new UnitStats();
        UnitStats m_templateStats = heroTemplate.stats[0];


        m_calculatedStats.damage.damageLow = m_calculatedStats.GetDamageStats(m_templateStats.damage.damageLow, CardLevelTransfer.instance, m_actualLVL);
        m_calculatedStats.damage.damageHigh = UnityEngine.Mathf.RoundToInt(m_calculatedStats.damage.damageLow * 1.4f);
        m_calculatedStats.maxHealth = m_calculatedStats.GetHealthStats(m_templateStats.maxHealth, CardLevelTransfer.instance, m_actualLVL);
        m_calculatedStats.armor = m_templateStats.armor;
        m_calculatedStats.moveSpeed = m_templateStats.moveSpeed;
        m_calculatedStats.voidResistance = m_templateStats.voidResistance;
        m_calculatedStats.attackFrequency = m_templateStats.attackFrequency;
        m_calculatedStats.canRegen = m_templateStats.canRegen;
        m_calculatedStats.isRanged = m_templateStats.isRanged;
        m_calculatedStats.range = m_templateStats.range;
        m_calculatedStats.regenTime = m_templateStats.regenTime;
        m_calculatedStats.isRanged = m_templateStats.isRanged;
        m_calculatedStats.projectileSpeed = m_templateStats.projectileSpeed;

        if (m_actualLVL >= 3)
        {
            m_calculatedStats.attackFrequency = m_templateStats.attackFrequency + ((m_templateStats.attackFrequency / 100f) * 20);
        }
        if (m_actualLVL >= 6)
        {
            m_calculatedStats.regenTime = m_templateStats.regenTime + ((m_templateStats.regenTime / 100f) * 20);
        }

        return m_calculatedStats;
    }

    public string GetHeroName()
    {
        return heroTemplate.heroName;
    }
}
