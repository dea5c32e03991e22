/// <summary>
/// Three box tiers; basic is zero, rare one, legendary two.
/// </summary>
public enum BoxType
{
    basic,
    rare,
    legendary
}
