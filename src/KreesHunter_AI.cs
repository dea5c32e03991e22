/*
 * Gives an enemy a stealth cloak that fades its renderers in or out each frame through a shader
 * float. Once fully faded it applies a speed modifier, and it removes that modifier once fully
 * revealed. A hit from a hero, or any hero or defender within VisibilityRange, pulls it out of
 * stealth; otherwise it drifts back in. Fading advances before the base EnemyAI update runs.
 */
using UnityEngine;

public class KreesHunter_AI : EnemyAI
{
    [Header("Hunter Invisibility")]
    [SerializeField] private Renderer[] Meshes;

    [HideInInspector] public bool IsStealthed;

    [SerializeField] private float VisibilityRange = 3;

    private float dissolveAmount = 1f;
    private bool shotat = false;
    private float surprisedTimer;

    protected override void Awake()
    {
        base.Awake();

        IsStealthed = false;

        dissolveAmount = 1f;
        surprisedTimer = 0;

        PurgeModifiers();
    }

    public override void TakeHitAndCheckIfKilled(int damage, HeroBase hero = null)
    {

        // Only hits credited to a hero start the one-second reveal; hits with no hero leave the
        // cloak alone.
        if (hero != null)
            shotat = true;

        base.TakeHitAndCheckIfKilled(damage, hero);
    }

    protected override void Update()
    {
        if (IsAlive)
        {
            // Any collider on the defender or hero layer within VisibilityRange keeps the hunter
            // visible.
            var nearBys = Physics.OverlapSphere(transform.position, VisibilityRange,
                GlobalConstants.HeroAndDefenderLayerMask);

            if (shotat)
            {
                // A hero hit keeps the hunter decloaking for one second of scaled game time,
                // overriding the nearby check; then the timer resets.
                surprisedTimer += Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale;
                if (surprisedTimer > 1f)
                {
                    shotat = false;
                    surprisedTimer = 0;
                }
                else
                {
                    DeCloak();
                }
            }
            else if (nearBys.Length > 0)
            {
                DeCloak();
            }
            else
            {
                Cloak();
            }
        }

        base.Update();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        PurgeModifiers();
        surprisedTimer = 0;
        IsStealthed = false;
        // Recomputed after purging so the stealth speed penalty is not kept into the next use.
        CalculateAllEffectiveStats();

        // dissolveAmount is not reset here, so the materials keep the last fade level.
        foreach (var mesh in Meshes)
            mesh.material.SetFloat("_Level", dissolveAmount);
    }

    private void Cloak()
    {
        if (dissolveAmount < 1)
        {
            // At a rate of 1.3 per scaled second, a full fade from 0 to 1 takes about 0.77
            // seconds.
            dissolveAmount += Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale * 1.3f;
            foreach (var mesh in Meshes)
                mesh.material.SetFloat("_Level", dissolveAmount);
        }
        else
        {
            foreach (var mesh in Meshes)
                mesh.material.SetFloat("_Level", 1.2f);

            // The flag makes the -70 speed change apply once per cloak, not on every frame spent
            // fully cloaked.
            if (!IsStealthed)
            {
                AddToModifierSpeed(-70);
                CalculateAllEffectiveStats();
                IsStealthed = true;
            }
        }
    }

    private void DeCloak()
    {
        if (dissolveAmount > 0)
        {
            dissolveAmount -= Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale * 1.3f;
            foreach (var mesh in Meshes)
                mesh.material.SetFloat("_Level", dissolveAmount);
        }
        else
        {
            foreach (var mesh in Meshes)
                mesh.material.SetFloat("_Level", -0.1f);

            // Undoes the cloak's -70 exactly once, keeping the speed modifiers balanced.
            if (IsStealthed)
            {
                AddToModifierSpeed(70);
                CalculateAllEffectiveStats();
                IsStealthed = false;
            }
        }
    }
}
