using UnityEngine;

/// <summary>
/// Stats and rewards of one enemy type: energy and credits paid when it is killed, lives it takes
/// when it reaches the end of the path.
/// </summary>
public class EnemyTemplate : ScriptableObject
{
    public UnitStats stats;
    public int energyBountyWorth;
    public int creditBountyWorth;
    public int lifeDestructionValue = 1;
}
