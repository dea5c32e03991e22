using System;
using UnityEngine;

/// <summary>
/// Values shared by every level.
/// </summary>
public class GeneralStatsTemplate : ScriptableObject
{
    public GeneralValues generalValues;
}

[Serializable]
public class GeneralValues
{
    /// <summary>
    /// Lives needed at the end for stars: index 0 for 2 stars, index 1 for 3 stars.
    /// </summary>
    public int[] lifeLeftToWin;
}
