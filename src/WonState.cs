/// <summary>
/// Counters of the won screen; GameController keeps one coroutine slot per value, indexed by it.
/// </summary>
public enum WonState
{
    kills,
    energieLeft,
    creditsAccumulated,
    creditsTotal,
    stars
}
