/*
 * Serializable data classes for extra settings per tower kind: rocket area damage, barracks
 * respawn time and unit count, and gun tower burst and massacre values.
 */
using System;
using UnityEngine;

#region Rocket Tower Specials
[Serializable]
public class RocketTemplate
{
    /// <summary>
    /// Both area-damage values default to 20 until set in the inspector.
    /// </summary>
    public int damageLowAOE = 20;
    public int damageHighAOE = 20;
}
#endregion

#region Barracks Specials
[Serializable]
public class BarracksTemplate
{
    public int respawnTime;
    public int numberOfUnits;
}
#endregion

#region GunTower Specials
[Serializable]
public class GunTowerTemplate
{
    public int bullets;
    public float burstShotDelay;
    public float massacreAngle;
    public float massacrePercentDamage;
    public int massacreBullets;
}
#endregion
