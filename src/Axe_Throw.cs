/*
 * A bulletShot projectile that also spins its axe model each frame after the base update.
 */
using UnityEngine;

public class Axe_Throw : bulletShot
{

    [SerializeField]
    private GameObject AxeModel;

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        AxeSpin();

    }

    private void AxeSpin()
    {
        // One full turn per second when the game time scale is 1.
        AxeModel.transform.Rotate(Vector3.forward * 360 * Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale);
    }
}
