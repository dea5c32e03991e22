/// <summary>An upgrade-menu upgrade that changes a placed tower; tier is the zero-based bought tier.</summary>
public interface TowerUpgrade
{
    void Apply(TowerBase tower, int tier);
}
