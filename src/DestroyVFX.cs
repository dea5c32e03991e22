using UnityEngine;

public class DestroyVFX : MonoBehaviour
{

    public float destroyAfterTime = 5;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so a new delayed despawn is queued each frame while the object stays
        // active.
        Invoke("DespawnIt", destroyAfterTime);
    }

    void DespawnIt()
    {
        // Returns the object to the pool.
        PoolingManager.despawn(gameObject, false);
    }
}
