using UnityEngine;

/// <summary>
/// Stats of a reinforcement unit and how many seconds of game time it stays on the field.
/// </summary>
public class ReForceUnitTemplate : ScriptableObject
{
    public UnitStats stats;
    public float duration;
}
