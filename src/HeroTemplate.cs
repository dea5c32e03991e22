using UnityEngine;

/// <summary>
/// A hero's display name and its stats per level (index 0 is level 1).
/// </summary>
public class HeroTemplate : ScriptableObject
{
    public string heroName;
    public UnitStats[] stats;
}
