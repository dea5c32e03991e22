using UnityEngine;

/// <summary>Gun tower skill Massacre: the values of the barrage GunTower runs; SetReady hands it to the tower.</summary>
public class Massacre : MonoBehaviour
{
    public float cooldownTime = 12f;
    public float skillDuration = 3f;
    /// <summary>Half-width in degrees of the splash cone in front of the gun head.</summary>
    public float splashAngle = 30f;
    /// <summary>Share of the tower's base damage each barrage bullet deals, in percent.</summary>
    public float percentOfDmg = 50f;
    public int bulletsForPoint1 = 20;
    public int bulletsForPoint2 = 30;
    public int bulletsForPoint3 = 40;

    public void SetReady(TowerBase tower)
    {
        GunTower gunTower = tower as GunTower;
        if (gunTower != null)
        {
            gunTower.massacreScript = this;
        }
    }
}
