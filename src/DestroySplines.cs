/*
 * Removes a portal together with its three SP objects. DestroyPortalOne and DestroyPortalTwo each
 * handle one of the two sets, and Unity finishes the destruction at the end of the frame.
 */
using UnityEngine;

public class DestroySplines : MonoBehaviour {

    public GameObject Portal1;
    public GameObject SP1;
    public GameObject SP2;
    public GameObject SP3;

    public GameObject Portal2;
    public GameObject SP4;
    public GameObject SP5;
    public GameObject SP6;

    public void DestroyPortalOne()
    {
        Destroy(SP1);
        Destroy(SP2);
        Destroy(SP3);
        Destroy(Portal1);
    }
    public void DestroyPortalTwo()
    {
        Destroy(SP4);
        Destroy(SP5);
        Destroy(SP6);
        Destroy(Portal2);
    }
}
