using System;

/// <summary>Stats of one tower level; nested values start as instances, as Unity would serialize them.</summary>
[Serializable]
public class TowerStats
{
    public int price;
    public string tooltip;
    public float range;
    public float attackFrequency;
    public float projectileSpeed;
    public float burstShotDelay;
    public Damage damage = new Damage();
    public GunTowerTemplate gunTower = new GunTowerTemplate();
    public RocketTemplate rocket = new RocketTemplate();
    public BarracksTemplate barracks = new BarracksTemplate();

    /// <summary>A copy a tower may change (GunTower writes massacreBullets), leaving the template alone.</summary>
    public TowerStats Copy()
    {
        TowerStats copy = (TowerStats)MemberwiseClone();
        copy.damage = Damage.CreateCopyOfDamage(damage);
        copy.gunTower = new GunTowerTemplate
        {
            bullets = gunTower.bullets,
            burstShotDelay = gunTower.burstShotDelay,
            massacreAngle = gunTower.massacreAngle,
            massacrePercentDamage = gunTower.massacrePercentDamage,
            massacreBullets = gunTower.massacreBullets
        };
        copy.rocket = new RocketTemplate { damageLowAOE = rocket.damageLowAOE, damageHighAOE = rocket.damageHighAOE };
        copy.barracks = new BarracksTemplate { respawnTime = barracks.respawnTime, numberOfUnits = barracks.numberOfUnits };
        return copy;
    }
}
