/*
 * Relays an animation event to the UnitBase found in Awake, flagging it ready for both its melee
 * hit and its shot.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public GameObject unitObject;
    UnitBase unit;

    void Awake()
    {
        if (unitObject != null)
            unit = unitObject.GetComponent<UnitBase>();
        else
            unit = transform.root.GetComponent<UnitBase>();
    }

    public void DoesDamage()
    {
        unit.readyToHitMelee = true;
        unit.readyToShoot = true;
    }
}
