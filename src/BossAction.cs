/// <summary>
/// Boss actions. 
/// </summary>
public enum BossAction
{
    /// <summary>
    /// Boss Action (01)
    /// </summary>
    One,
    /// <summary>
    /// Boss Action (02)
    /// </summary>
    Two
}
