/*
 * On leaving its animator state, shakes the main camera and plays a pooled stomp particle effect
 * at the animator's position, returning it to the pool after two seconds.
 */
using UnityEngine;

public class KressBossStomp : StateMachineBehaviour {

    public GameObject stompVFX;
    public KressBoss kressBoss;
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Filled from the animator's KressBossModel only when not already assigned.
        if (kressBoss == null)
            kressBoss = animator.GetComponent<KressBossModel>().kressBoss;
        CamShake();
        SpawnFX(animator.transform.position);
    }

    public void CamShake() {
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
    }
    public void SpawnFX(Vector3 pos) {
        GameObject instance = PoolingManager.spawn(stompVFX.gameObject, pos, Quaternion.identity);
        instance.GetComponent<ParticleSystem>().Play();

        PoolingManager.despawnAfterDelay(instance, 2f);
    }

}
