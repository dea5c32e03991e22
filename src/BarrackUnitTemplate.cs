using UnityEngine;

/// <summary>
/// Stats of a barracks soldier: one entry per tower level 1 to 3 (unitLevels[0] is level 1) and
/// one per level 4 branch.
/// </summary>
public class BarrackUnitTemplate : ScriptableObject
{
    public UnitStats[] unitLevels;
    public UnitStats level4aStats;
    public UnitStats level4bStats;
}
