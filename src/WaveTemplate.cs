/*
 * ScriptableObject asset whose only data is a serialized list of master waves.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveTemplate : ScriptableObject
{
    public List<MasterWave> masterWaves;

}
