using UnityEngine;

public class DestroyVFX : MonoBehaviour
{

    public float destroyAfterTime = 5;

    // Use this for initialization
    void Start()
    {

    }

    // Queues one delayed despawn for each activation.
    void OnEnable()
    {
        Invoke("DespawnIt", destroyAfterTime);
    }

    void OnDisable()
    {
        CancelInvoke("DespawnIt");
    }

    void DespawnIt()
    {
        // Returns the object to the pool.
        PoolingManager.despawn(gameObject, false);
    }
}
