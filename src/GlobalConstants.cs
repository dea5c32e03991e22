/// <summary>
/// Unity layer bitmasks, each 1 &lt;&lt; layer index; HeroAndDefenderLayerMask ORs layers 16 and
/// 10, giving 65536 | 1024 = 66560.
/// </summary>
public static class GlobalConstants
{
    public const int uiLayerMask = 1 << 5;
    public const int enemyLayerMask = 1 << 8;
    public const int defenderLayerMask = 1 << 10;
    public const int heroLayerMask = 1 << 16;

    public const int clickableLayerMask = 1 << 9;
    public const int clickable2layerMask = 1 << 19;

    public const int HeroAndDefenderLayerMask = heroLayerMask | defenderLayerMask;
}
