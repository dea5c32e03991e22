/*
 * When the animator leaves this state, shakes the main camera, plays a pooled dust particle effect
 * at the animator's position and returns it to the pool after two seconds, then calls StunTowers
 * on the spider.
 */
using UnityEngine;

public class BossSpiderSpecialAttackAnim : StateMachineBehaviour {

    public GameObject dustVFX;
    private EnemyBossSpider spider;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The spider is fetched from the animator's EnemyBossSpiderAnimationController only while
        // the field is null, so later exits reuse it.
        if (spider == null)
            spider = animator.GetComponent<EnemyBossSpiderAnimationController>().spider;

        CamShake();
        PlayDust(animator.transform.position);
        spider.StunTowers();
    }

    public void CamShake()
    {
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake();
    }
    public void PlayDust(Vector3 pos)
    {
        GameObject instance = PoolingManager.spawn(dustVFX.gameObject, pos, Quaternion.identity);
        instance.GetComponent<ParticleSystem>().Play();

        PoolingManager.despawnAfterDelay(instance, 2f);
    }

}
