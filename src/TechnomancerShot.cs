/*
 * Moves a pooled homing shot toward an enemy's hit_point child. The shot carries optional slow,
 * armor reduction, ignite and void chain effects that are switched on through the Set methods. On
 * arrival, Hit applies the effects and damage, then either despawns the shot or retargets it. It
 * retargets when the void chain found another enemy, turning the shot into a smaller, weaker chain
 * bullet that repeats the process. DestroySpell resets the chain state before returning the object
 * to the pool.
 */
using JetBrains.Annotations;
using UnityEngine;

public class TechnomancerShot : MonoBehaviour
{
    public GameObject hitImpactObject;
    public GameObject voidChainObject;
    public float speed;

    private Damage damage;

    private float distance;

    private bool ready;

    [CanBeNull] private EnemyAI target;
    [CanBeNull] private EnemyAI nextTarget;
    /// <summary>
    /// The last seen hit point; if the target becomes null, the shot still finishes its flight to
    /// this spot.
    /// </summary>
    private Vector3 targetLastPosition;

    private bool isChangedToVoidChainBullet;

    /// <summary>
    /// Jumps left in the current chain; DestroySpell resets it to 3.
    /// </summary>
    private int MaxJumps = 3;

    private bool hasSlow;
    private float slowDuration;
    private float slowAmount;

    private bool hasArmorDegeneration;
    private float armorDegenerationAmount;

    [SerializeField] private VoidChain voidChain;
    private bool voidChainShot;

    [SerializeField] private Ignite ignite;
    private bool hasIgnite;

    public void SetReady([NotNull] EnemyAI _target, [NotNull] Damage _damage)
    {
        damage = _damage;
        target = _target;

        Quaternion rotation = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);

        transform.rotation = rotation;

        ready = true;
    }

    public void SetSlow(float duration, float amount)
    {
        hasSlow = true;
        slowDuration = duration;
        slowAmount = amount;
    }

    public void SetArmorDegeneration(float amount)
    {
        hasArmorDegeneration = true;
        armorDegenerationAmount = amount;
    }

    /// <summary>
    /// Forced to false without a VoidChain component, so Hit never calls into a missing one.
    /// </summary>
    public void SetVoidChain(bool on)
    {
        if (voidChain != null)
        {
            voidChainShot = on;
        }
        else
        {
            voidChainShot = false;
        }
    }

    /// <summary>
    /// Forced to false without an Ignite component, for the same reason as SetVoidChain.
    /// </summary>
    public void SetIgnite(bool on)
    {
        if (ignite != null)
        {            
            hasIgnite = on;
        }
        else
        {
            hasIgnite = false;
        }
    }

    private void Update()
    {
        if (!ready)
        {
            return;
        }

        if (target != null)
        {
            // Follows the child named hit_point every frame, so each targeted enemy needs a child
            // with that name.
            targetLastPosition = target.transform.Find("hit_point").transform.position;
        }

        float distanceToTravelThisFrame = Time.deltaTime * speed * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;

        transform.position = Vector3.MoveTowards(transform.position, targetLastPosition, distanceToTravelThisFrame);

        Quaternion rotation = Quaternion.LookRotation(targetLastPosition - transform.position, Vector3.up);
        rotation.z = 0;
        rotation.x = 0;
        transform.rotation = rotation;

        // Hit fires once the shot is within 1 unit of the point.
        if (Vector3.Distance(transform.position, targetLastPosition) < 1)
        {
            Hit();
        }
    }

    void Hit()
    {
        if (target != null)
        {
            // The next chain target is chosen before this hit's effects, as the closest enemy to
            // the current target within the chain range.
            if (voidChainShot)
            {
                TryToShootVoidChain();                
            }

            if (target != null)
            {
                if (hasSlow)
                {
                    target.StartSlowPeriod(slowAmount, slowDuration);
                }

                if (hasArmorDegeneration)
                {
                    target.AddToModifierArmor(-armorDegenerationAmount);
                }

                if (hasIgnite)
                {
                    ignite.ApplyIgnite(damage, target);
                }

                Damage newDamage = new Damage();

                // Chain bullets deal 15 percent, truncated to whole numbers: damageHigh 40 becomes
                // 6 and damageLow 25 becomes 3. Only these four fields are taken from damage.
                if (isChangedToVoidChainBullet)
                {                    
                    newDamage.damageHigh = (int)(damage.damageHigh * 0.15f);
                    newDamage.damageLow = (int)(damage.damageLow * 0.15f);
                    newDamage.critChance = damage.critChance;
                    newDamage.critDamage = (int)(damage.critDamage * 0.15f);

                    DamageCalculator damageCalculator = new DamageCalculator(newDamage, target);
                    damageCalculator.CalculateAndGiveDamage();
                }
                else
                {
                    DamageCalculator damageCalculator = new DamageCalculator(damage, target);
                    damageCalculator.CalculateAndGiveDamage();
                }

            }
        }

        // A next target equal to the current one ends the chain. Counting the first hit, a shot
        // can strike up to four enemies: jumps 3, 2 and 1 pick new targets, and the fourth hit
        // finds MaxJumps at 0.
        if (nextTarget == null || nextTarget == target)
        {
            DestroySpell();
        }
        else
        {
            target = nextTarget;

            if (!isChangedToVoidChainBullet)
            {
                ChangeToVoidChainBullet();
            }
        }
    }



    void TryToShootVoidChain()
    {
        // MaxJumps allows three jumps; after that the chain ends: Hit deals this jump's reduced
        // damage and then destroys the spell.
        if (MaxJumps > 0)
        {
            if (target != null)
            {
                nextTarget = GlobalFunctions.Calc.GetClosestEnemy(target.gameObject, voidChain.GetRange());
                MaxJumps--;
            }
        }
        else
        {
            nextTarget = null;
        }
    }

    void ChangeToVoidChainBullet()
    {
        // Shrinks each axis by 0.4 only once, since this runs only while the shot is not yet a
        // chain bullet.
        transform.localScale = new Vector3(transform.localScale.x - 0.4f, transform.localScale.y - 0.4f, transform.localScale.z - 0.4f);
        isChangedToVoidChainBullet = true;
    }

    /// <summary>
    /// Resets the chain state, so the pooled object's next shot starts at full damage with three
    /// jumps.
    /// </summary>
    void DestroySpell()
    {
        isChangedToVoidChainBullet = false;
        MaxJumps = 3;

        GameObject impact = PoolingManager.spawn(hitImpactObject, transform.position, Quaternion.identity);
        GlobalFunctions.Sortfunktions.MakeObjParentToSortingObj(impact);

        PoolingManager.despawn(gameObject);
    }
}
