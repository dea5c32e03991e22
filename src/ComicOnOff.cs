/*
 * On Start, has the LevelSettings on this object run its ComicManager.
 */
using UnityEngine;

public class ComicOnOff : MonoBehaviour {
    private void Start()
    {
        gameObject.GetComponent<LevelSettings>().ComicManager();
    }
}
