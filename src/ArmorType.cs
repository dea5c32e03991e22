/// <summary>
/// Specifies the armor type.
/// </summary>
public enum ArmorType
{
    /// <summary>
    /// No armor at all.
    /// </summary>
    None,
    /// <summary>
    /// Lightly armored.
    /// </summary>
    Light,
    /// <summary>
    /// Medium armored.
    /// </summary>
    Medium,
    /// <summary>
    /// Heavily armored.
    /// </summary>
    Heavy,
}
