/// <summary>
/// Buff enumeration.
/// </summary>
public enum Buff
{
    /// <summary>
    /// ItBurns is 0, so it is the default Buff value.
    /// </summary>
    ItBurns,

    Incinerate,

    Melt,

    MolotovFire,

    Stomp
}
