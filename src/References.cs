using UnityEngine;

/// <summary>
/// This function is on a Gameobject that always stay active to host the account information on all scenes
/// It is in all scenes on the persistent gameobject
/// </summary>
public class References : MonoBehaviour
{
    /// <summary>
    /// mySave.save.skinUnlocker stays unset until this Start runs.
    /// </summary>
    [SerializeField]
    private SkinUnlocker skinUnlocker;

    // Start is called before the first frame update
    void Start()
    {
        // links the skinunlocker to the saves of the player
        mySave.save.skinUnlocker = skinUnlocker;
    }
}
