/*
 * An enemy that drops a poison cloud from time to time. While no target is flagged, recharge grows
 * with scaled game time. Once it reaches cooldown, each frame checks for heroes or defenders
 * within this object's sphere collider radius, and a hit starts the charge. After timebeforefart
 * of charging it spawns a pooled PoisonCloud with DamagePerSecond and resets all three timers and
 * the flag.
 */
using UnityEngine;

public class BigFleye_AI : EnemyAI
{
    [Header("Big Fleye Specific")]
    [SerializeField] private float cooldown = 10.0f;
    [SerializeField] private float timebeforefart = 1.0f;
    [SerializeField] private GameObject PoisonCloud;
    [SerializeField] private int DamagePerSecond;

    float recharge;
    bool enemyfound = false;
    float chargingFart;

    protected override void Update()
    {
        base.Update();
        if (enemyfound)
        {
            // Charging scales by m_guiTimeScale, while recharge scales by m_gameTimeScale; both
            // also scale by speedMod.
            chargingFart +=
            Time.deltaTime *
            Singleton<TimeManager>.instance.m_guiTimeScale *
            speedMod;

            if (chargingFart >= timebeforefart)
            {
                chargingFart = 0;
                enemyfound = false;
                recharge = 0;
                PoolingManager
                    .spawn(PoisonCloud, transform.position, transform.rotation)
                    .GetComponent<PoisonCloud_AOE>()
                    .SetReady(DamagePerSecond);
            }
        }
        else
        {
            recharge +=
                Time.deltaTime *
                Singleton<TimeManager>.instance.m_gameTimeScale *
                speedMod;

            // Recharge isn't reset on a miss, so the overlap check repeats every frame until a
            // unit is in range.
            if (recharge >= cooldown)
            {
                ReleaseCloud();
            }
        }
    }

    void ReleaseCloud()
    {
        // Uses the hero and defender layers, which the boss scripts name units and formations,
        // within this object's sphere collider radius.
        if (Physics.OverlapSphere(transform.position, GetComponent<SphereCollider>().radius, GlobalConstants.HeroAndDefenderLayerMask).Length > 0)
            enemyfound = true;
    }

}
