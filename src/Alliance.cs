/// <summary>
/// Alliance of a unit
/// </summary>
public enum Alliance
{
    /// <summary>
    /// Defender is 0, so a default Alliance value is Defender.
    /// </summary>
    Defender,
    Enemy
}
