/*
 * Summons clones of the hero beside it, each readied with its own rally point and the same stats.
 * GetSkillLevel derives clone stats from half the hero's effective damage and health and scales
 * them by level. Level 2 and up move the damage into splash, and level 3 adds a third clone.
 * Trigger, when ready, starts the cooldown and spawns the clones. If GetSkillLevel never ran,
 * SpawnClones builds fallback stats instead.
 */
using UnityEngine;

public class SkillSpecialAncestors : SkillBase
{
    private int numberOfClones = 2;
    public float m_cloneSpawnOffset = 2.3f;
    public GameObject ragnarClonePrefab;
    private UnitStats stats;

    public void Start()
    {
        // This 50 is also handed to each clone in SetReady.
        skillCoolDownDuration = 50f;
    }

    public override void GetSkillLevel(int lvl)
    {
        stats = new UnitStats();
        stats.damage.damageHigh = self.effectiveDamage.damageHigh / 2;
        stats.damage.damageLow = self.effectiveDamage.damageLow / 2;
        stats.damage.isVoid = true;
        stats.maxHealth = self.effectiveMaxHealth / 2;
        stats.armor = 40;
        stats.voidResistance = 40;

        switch (lvl)
        {
            // Adds 120% of the halved damage, giving 2.2 times the half. A hero damage high of 20
            // gives 10, then 10 + 12 = 22.
            default:
                stats.damage.damageHigh += Mathf.RoundToInt(stats.damage.damageHigh * 1.2f);
                stats.damage.damageLow += Mathf.RoundToInt(stats.damage.damageLow * 1.2f);
                break;

            case 1:
                stats.damage.damageHigh += Mathf.RoundToInt(stats.damage.damageHigh * 1.2f);
                stats.damage.damageLow += Mathf.RoundToInt(stats.damage.damageLow * 1.2f);
                break;

            // The splash values get the same 2.2 factor. Direct damage is then zeroed, so the
            // clones deal only splash.
            case 2:
                //convert melee into AOE damage
                stats.damage.damageAOELow = stats.damage.damageLow;
                stats.damage.damageAOEHigh = stats.damage.damageHigh;
                stats.damage.damageAOEHigh += Mathf.RoundToInt(stats.damage.damageAOEHigh * 1.2f);
                stats.damage.damageAOELow += Mathf.RoundToInt(stats.damage.damageAOELow * 1.2f);
                stats.damage.damageLow = 0;
                stats.damage.damageHigh = 0;

                break;

            case 3:
                //convert melee into AOE damage
                stats.damage.damageAOELow = stats.damage.damageLow;
                stats.damage.damageAOEHigh = stats.damage.damageHigh;
                // Here the factor is 2.4: a halved value of 10 becomes 10 + 14 = 24. No other case
                // sets numberOfClones, so it keeps its last value.
                stats.damage.damageAOEHigh += Mathf.RoundToInt(stats.damage.damageAOEHigh * 1.4f);
                stats.damage.damageAOELow += Mathf.RoundToInt(stats.damage.damageAOELow * 1.4f);
                stats.damage.damageLow = 0;
                stats.damage.damageHigh = 0;
                numberOfClones = 3;
                break;
        }
    }


    public override void Trigger()
    {
        if (isReady)
        {
            base.Trigger();
            StartCoroutine(CoolDown());
            SpawnClones();
        }
    }


    private void SpawnClones()
    {
        //set stats
        UnitStats cloneStats = stats;
        // Without level stats, the clones get the hero's full damage but still half its health.
        if (cloneStats == null)
        {
            cloneStats = new UnitStats();
            cloneStats.damage.damageHigh = self.effectiveDamage.damageHigh;
            cloneStats.damage.damageLow = self.effectiveDamage.damageLow;
            cloneStats.damage.isVoid = true;
            cloneStats.maxHealth = self.effectiveMaxHealth / 2;

            cloneStats.armor = 40;
            cloneStats.voidResistance = 40;
        }

        for (int i = 0; i < numberOfClones; i++)
        {
            //determine rallypoint of clone
            Vector3 rallyPoint;
            // Clone 0 goes to the animator's left, clone 1 to its right and any further clone
            // behind. Each offset is m_cloneSpawnOffset long and is passed through the hero
            // transform's TransformPoint.
            if (i == 0)
            {
                rallyPoint =
                    self.transform.TransformPoint(-self.animator.gameObject.transform.right * m_cloneSpawnOffset);
            }
            else if (i == 1)
            {
                rallyPoint =
                    self.transform.TransformPoint(self.animator.gameObject.transform.right * m_cloneSpawnOffset);
            }
            else
            {
                rallyPoint =
                    self.transform.TransformPoint(-self.animator.gameObject.transform
                        .forward * m_cloneSpawnOffset);
            }

            GameObject newRallyObject;
            newRallyObject = new GameObject();
            newRallyObject.transform.position = rallyPoint;
            newRallyObject.name = "clone_rallypoint_" + i;
            newRallyObject.transform.SetParent(self.modelObject
                .transform); //for making sure the point is not behind the mesh of ragnar


            //spawn clones
            GameObject rangerCopy;
            rangerCopy = PoolingManager.spawn(ragnarClonePrefab,
                rallyPoint, self.transform.rotation);
            RagnarClone rangerCloneScript = rangerCopy.GetComponent<RagnarClone>();

            rangerCloneScript.animator.gameObject.transform.rotation =
                Quaternion.Euler(self.animator.gameObject.transform.forward);

            // All clones in one trigger receive the same cloneStats value.
            rangerCloneScript.SetReady(self, newRallyObject, cloneStats, skillCoolDownDuration);
        }
    }
}
