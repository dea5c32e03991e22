/*
 * Logs a console message on Start that marks this object for deletion.
 */
using UnityEngine;


public class ConventionIdentifyForRemoval : MonoBehaviour {
    void Start()
    {
        print("Delete gameobject carrying this script and all other scripts attached to this game object.");
    }
}
