/// <summary>
/// Defender type.
/// </summary>
public enum DefenderType
{
    /// <summary>
    /// BarrackUnit is 0; new kinds added last keep existing values unchanged.
    /// </summary>
    BarrackUnit,
    Reinforcement,
    RagnarClone
}
