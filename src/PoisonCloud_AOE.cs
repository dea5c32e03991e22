/*
 * Deals fixed area damage from an enemy-aligned cloud once per second of scaled game time;
 * SetReady must build the damage first.
 */
using UnityEngine;

public class PoisonCloud_AOE : MonoBehaviour
{
    [SerializeField] private SphereCollider AOEZone;

    private float counter;

    private Damage dam;

    private void Update()
    {
        counter += Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale;

        if (counter >= 1)
        {
            // Subtracting one keeps the leftover fraction, so ticks stay on a one-second rhythm.
            counter--;
            DamageCalculator Damager = new DamageCalculator(dam, AOEZone.transform.position, null);
            Damager.CalculateAndGiveDamage();
        }

    }

    public void SetReady(int DamagePerSec)
    {
        dam = new Damage();
        // Uses the world-space radius; for example, radius 2 at x scale 1.5 gives 3.
        dam.AOERadius = AOEZone.radius * AOEZone.transform.lossyScale.x;
        dam.damageAOEHigh = DamagePerSec;
        dam.damageAOELow = DamagePerSec;
        dam.alliance = Alliance.Enemy;
        dam.isVoid = true;
    }
}
