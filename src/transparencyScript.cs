using UnityEngine;

public class transparencyScript : EnemyAI
{
    public SkinnedMeshRenderer skinny;
    public float disolve = 1;
    public GameObject weapons;
    public GameObject shadow;

    protected override void Start()
    {
        disolve = 1;
    }
    /// <summary>
    /// Any collider entering or leaving the trigger switches visibility, whatever its tag.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        TriggerAnimation("Appear");
        disolve = 1;
        weapons.SetActive(true);
        shadow.SetActive(true);
    }

    private void OnTriggerExit(Collider col)
    {
        TriggerAnimation("Fade");
        // Dissolve starts from 1 when something leaves; LooseDisolve lowers it by 0.6 per second from
        // whichever value it holds.
        disolve = 1;
        weapons.SetActive(false);
        shadow.SetActive(false);
    }

    public void LooseDisolve()
    {
            disolve -= 0.6f * Time.deltaTime;
            skinny.material.SetFloat("_DisolveAmmount", disolve);
    }
}
