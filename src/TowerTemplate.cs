/*
 * ScriptableObject holding one tower type's stats for each level, plus a list of them built on
 * enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class TowerTemplate : ScriptableObject
{
    public TowerType type;
    public TowerStats level1Stats;
    public TowerStats level2Stats;
    public TowerStats level3Stats;
    public TowerStats lvl4StatsA;
    public TowerStats lvl4StatsB;

    [HideInInspector]
    public List<TowerStats> towerLevels;

    private void OnEnable()
    {
        // This list is rebuilt on each enable with levels 1 to 3 only, and index 0 is level 1. The
        // two level-4 variants are read through their own fields.
        towerLevels = new List<TowerStats>()
        {
            level1Stats, level2Stats, level3Stats
        };
    }
}
