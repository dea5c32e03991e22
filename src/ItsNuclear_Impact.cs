/*
 * On awake, vibrates the device and shakes the main camera once.
 */
using UnityEngine;

public class ItsNuclear_Impact : MonoBehaviour
{
    private void Awake()
    {
        Handheld.Vibrate();
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
    }
}
