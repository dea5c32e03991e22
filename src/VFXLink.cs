/*
 * Holds the effect object that VFXOnAnimation turns on and off.
 */
using UnityEngine;

public class VFXLink : MonoBehaviour {

    public GameObject VFX_IceHand;
}
