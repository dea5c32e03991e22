/*
 * Area that freezes enemies inside its trigger and damages them once per second of game time.
 * OnTriggerStay adds each new EnemyAI to EnemyInRange, sets its EnemyMove.Frozen flag and
 * recalculates its stats. Leaving the trigger, the area being disabled, or the enemy turning
 * inactive undoes this, and destroyed entries are simply dropped. Damage is one fifth of the
 * hero's effective damage, read from the static self in Awake, so IceMist.SetReady must have run
 * before the first instance wakes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IceMist_AOE : MonoBehaviour {
    
    List<EnemyAI> EnemyInRange = new List<EnemyAI>();
    Damage MistDamage = new Damage();
    [HideInInspector]
    public static HeroBase self;
    float counter = 0;

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<EnemyAI>() != null)
        {
            if (!EnemyInRange.Contains(other.GetComponent<EnemyAI>()))
            {
                other.GetComponent<EnemyMove>().Frozen = true;
                other.GetComponent<EnemyAI>().CalculateAllEffectiveStats();
                EnemyInRange.Add(other.GetComponent<EnemyAI>());
            }
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<EnemyAI>() != null)
        {
            if (EnemyInRange.Contains(other.GetComponent<EnemyAI>()))
            {
                other.GetComponent<EnemyMove>().Frozen = false;
                other.GetComponent<EnemyAI>().CalculateAllEffectiveStats();
                EnemyInRange.Remove(other.GetComponent<EnemyAI>());
            }
        }
    }

    void Awake()
    {
        // Example: damageLow 47 gives (int)9.4 = 9. These values are fixed at Awake, so later
        // changes to the hero's damage do not reach a pooled mist.
        MistDamage.damageLow = (int)(self.effectiveDamage.damageLow * 0.2f);
        MistDamage.damageHigh = (int)(self.effectiveDamage.damageHigh * 0.2f);
        MistDamage.isVoid = true;
    }

    void OnDisable()
    {
        EnemyInRange.TrimExcess();
        foreach (EnemyAI enemy in EnemyInRange)
        {
            enemy.GetComponent<EnemyMove>().Frozen = false;
            enemy.GetComponent<EnemyAI>().CalculateAllEffectiveStats();
        }
        EnemyInRange.Clear();

    }

    void Update()
    {
        // The loop runs backwards so that RemoveAt does not skip the element after a removed one.
        for (int i = EnemyInRange.Count - 1; i >= 0; i--)
        {
            EnemyAI e = EnemyInRange[i];
            if (e == null)
            {
                EnemyInRange.RemoveAt(i);
            }
            else if (!e.gameObject.activeInHierarchy)
            {
                e.GetComponent<EnemyMove>().Frozen = false;
                e.CalculateAllEffectiveStats();
                EnemyInRange.RemoveAt(i);
            }
        }
        if (EnemyInRange.Count > 0)
        {
            EnemyInRange.TrimExcess();
        }
        counter += Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale;
        // Subtracting 1 keeps the remainder: a counter of 1.3 ticks once and keeps 0.3. Only one
        // tick runs per frame, however large the counter has grown.
        if (counter >= 1)
        {

            foreach (EnemyAI enemy in EnemyInRange)
            {
                DamageCalculator dC = new DamageCalculator(MistDamage, enemy, null);

                dC.CalculateAndGiveDamage();
            }
            counter--;
        }
    }
}
