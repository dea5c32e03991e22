/*
 * Serializable data for one enemy group in a wave; lane defaults to 1.
 */
using System;

[Serializable]
public class SubWave
{
    public string name;

    public int timer;

    public EnemyType type;

    public int number;

    public float unitTimer;

    public int lane = 1;
}
