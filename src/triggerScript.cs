/*
 * When a collider tagged "defender" or "hero" enters, enables the transparencyScript on this
 * object and retags hunter as "enemy".
 */
using UnityEngine;

public class triggerScript : MonoBehaviour
{
    transparencyScript ts;
    public GameObject hunter;

    public void Start()
    {
        ts = GetComponent<transparencyScript>();
    }

    public void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "defender" || col.gameObject.tag == "hero"){
            ts.enabled = true;
            hunter.tag = "enemy";
        }
    }
}
