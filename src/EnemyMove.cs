/*
 * Moves an enemy toward a given point on each call, scaling its step by the unit's speed, the game
 * time scale and per-unit modifiers, and turns its model to face that point. Every frame, and on
 * each Move, it also forces death on a unit whose life has reached zero.
 */
using UnityEngine;

public class EnemyMove : MonoBehaviour
{
    /// <summary>
    /// Shared by every enemy, and it multiplies the step only for units marked Frozen.
    /// </summary>
    public static float AlariFreeze = 1;

    [HideInInspector]
    public bool Frozen;

    public bool lookRotation;
    public bool engaged;
    public float speedMod = 1;
    public GameObject modelObject;

    private EnemyAI self;
    public float distanceTravelled;

    private void Awake()
    {
        self = GetComponent<EnemyAI>();
    }

    private void OnDisable()
    {
        engaged = false;
        Frozen = false;
        // Cleared on disable so a re-enabled enemy starts unengaged, unfrozen and with no
        // accumulated travel.
        distanceTravelled = 0;
    }

    private void Update()
    {
        CheckUnitStatus();
    }

    public void Move(Vector3 pos)
    {
        CheckUnitStatus();

        if (!engaged)
        {
            // Skips turning and moving when already at pos, which also avoids looking along a zero
            // direction.
            if (pos - transform.position == Vector3.zero)
                return;

            if (lookRotation)
            {
                // This is the fraction of the remaining angle covered this frame; at 0.02 s and
                // time scale 1 it is 0.1.
                float turnStep = Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame * 5f;
                var rotation = modelObject.transform.rotation;
                Quaternion to = Quaternion.LookRotation((pos - modelObject.transform.position).normalized);

                modelObject.transform.rotation = Quaternion.Slerp(rotation, to, turnStep);
            }

            if (Frozen)
            {
                transform.Translate((pos - transform.position).normalized * self.EffectiveSpeed * Time.deltaTime * speedMod * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame * self.TimeModifier * AlariFreeze);
            }
            else
            {
                transform.Translate((pos - transform.position).normalized * self.EffectiveSpeed * Time.deltaTime * speedMod * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame * self.TimeModifier);
            }

            // Accumulates scaled time spent moving, not world distance, so it grows the same
            // whatever the unit's speed.
            distanceTravelled += Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame * self.TimeModifier;
        }
    }

    private void CheckUnitStatus()
    {
        if (self.life <= 0)
        {
            Debug.LogError("BUG - There was a problem in damage calculation, monster life was less than or equal to 0 and it did not die! I should be able to fix the status in this failsafe.\n " +
                           "If you saw this bug without setting the life values manually, you should investigate the scripts mentioned in the comment located above this message.");

            self.Killed();
        }
    }
}
