/// <summary>
/// Difficulty levels.
/// </summary>
public enum DifficultEnum
{
    /// <summary>
    /// The default value is Easy, not None, since None holds 4.
    /// </summary>
    Easy,
    Med,
    Hard,
    Tutorial,
    None
}
