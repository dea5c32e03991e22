/*
 * Draws Application.persistentDataPath as a label on screen on every OnGUI call.
 */
using UnityEngine;

public class PersistantDebug : MonoBehaviour
{
    void OnGUI()
    {
        GUILayout.Label(Application.persistentDataPath);
    }
}
