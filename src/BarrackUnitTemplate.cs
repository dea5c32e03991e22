using UnityEngine;

/// <summary>Barracks soldier stats: unitLevels[0..2] for tower levels 1 to 3, and one per level 4 branch.</summary>
public class BarrackUnitTemplate : ScriptableObject
{
    public UnitStats[] unitLevels;
    public UnitStats level4aStats;
    public UnitStats level4bStats;
}
