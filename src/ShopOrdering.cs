/// <summary>
/// Shop sections, valued 0 to 7 in their declared order.
/// </summary>
public enum ShopOrdering
{
    Heroes,
    SpecialItems,
    ImperialCoins,
    PirateCoins,
    BundleHeroes,
    BundleSpecialItems,
    BundleImperialCoins,
    BundlePirateCoins
}
