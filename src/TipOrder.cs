/// <summary>
/// When a tutorial step's tip runs: not at all, before the step, or after it.
/// </summary>
public enum TipOrder
{
    None,
    Before,
    After
}
