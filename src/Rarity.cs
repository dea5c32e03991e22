/// <summary>
/// Rarity of a loot pack, in the same tiers as BoxType.
/// </summary>
public enum Rarity
{
    Basic,
    Rare,
    Legendary
}
