using System;
using System.Collections.Generic;

/// <summary>
/// One wave of a level as the player sees it: its sub-waves run side by side, each starting its
/// timer when the master wave is called.
/// </summary>
[Serializable]
public class MasterWave
{
    public string name;

    public List<SubWave> subWaves = new List<SubWave>();

    public int GetNumberOfEnemies()
    {
        int count = 0;
        foreach (SubWave subWave in subWaves)
        {
            count += subWave.number;
        }
        return count;
    }
}
