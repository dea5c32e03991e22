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
        // Runs every frame, but only queues a delayed despawn when none is pending for this
        // activation.
        if (!IsInvoking("DespawnIt"))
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
