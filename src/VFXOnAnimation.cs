/*
 * Shows the effect object named on the animator's VFXLink while its animator state runs, enabling
 * it on enter and disabling it on exit; the reference is fetched once and cached.
 */
using UnityEngine;

public class VFXOnAnimation : StateMachineBehaviour {

    private GameObject VFX_IceHand;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (VFX_IceHand == null)
            VFX_IceHand = animator.gameObject.GetComponent<VFXLink>().VFX_IceHand;

        VFX_IceHand.SetActive(true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (VFX_IceHand == null)
            VFX_IceHand = animator.gameObject.GetComponent<VFXLink>().VFX_IceHand;

        VFX_IceHand.SetActive(false);
    }
}
