/*
 * Drives a separate model's Animator from an EnemyAI's state changes, firing one trigger per
 * handled state and ignoring any other state.
 */
using UnityEngine;

public class ExtraModel : MonoBehaviour
{
    public GameObject prefabObject;
    public GameObject modelObject;
    private Animator animator;

    private void Start()
    {
        animator = modelObject.GetComponent<Animator>();

        // Subscribes in Start, so state changes raised before Start don't reach the Animator.
        prefabObject.GetComponent<EnemyAI>().stateChanged += ChangeAnimation;
    }

    private void Awake()
    {
        // Awake runs before Start, so the cached animator is still unset here and the component is
        // fetched directly.
        modelObject.GetComponent<Animator>().SetTrigger("Walk");
    }

    public void ChangeAnimation(UnitState state)
    {
        switch (state)
        {
            case UnitState.Idle:
                animator.SetTrigger("Idle");
                break;
            case UnitState.EngagedInMelee:
                animator.SetTrigger("AttackMelee");
                break;
            case UnitState.MeleeTargetAcquired:
                animator.SetTrigger("Idle");
                break;
            case UnitState.MovingToDestination:
                animator.SetTrigger("Walk");
                break;
            case UnitState.Shooting:
                animator.SetTrigger("AttackRanged");
                break;
        }
    }
}
