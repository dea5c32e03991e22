/*
 * A pooled shell that Activate places at startheight above the target. It falls at speed scaled by
 * game time until y reaches 0. It collects enemies entering its trigger during the fall and, on
 * landing, plays its particles and damages them all, with an optional stun. After the trail's
 * lifetime it resets and returns to the pool. Upgrades adjust damage, stun chance and stun
 * duration once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BombardmentShell : MonoBehaviour
{
    [Header("SETUP")]

    public ParticleSystem myPartSys;

    public TrailRenderer myTrail;

    public float startheight;
    public int damage;

    public float speed = 50;

    [Header("STATUS")]

    public List<EnemyAI> victims;

    private bool hasOverCharge = false;
    private float stunChance = 0.0f;
    private float stunDuration = 1.0F;


    void Start()
    {
        CheckUpgrades();
        Reset();
    }

    private void CheckUpgrades()
    {
        CheckForDamageUpgrade();
        CheckForOverCharge();
        CheckForOverPowered();
    }

    IEnumerator Fall()
    {
        while (transform.position.y > 0f)
        {
            transform.Translate(0.0f, -Time.deltaTime * TimeManager.instance.m_gameTimeScale * speed, 0.0f);
            yield return null;
        }

        myPartSys.Play();

        for (var i = 0; i < victims.Count; ++i)
        {
            HitVictim(victims[i]);
        }

        // Victims are hit only at landing, so an enemy that left the trigger during the fall is
        // still hit.
        StartCoroutine("Reset");
    }

    private void HitVictim(EnemyAI enemy) {

        enemy.TakeHitAndCheckIfKilled(damage, null);
        // stunChance is a percent: with 25, a roll in 0 to 100 below 25 stuns about one hit in
        // four.
        if (hasOverCharge && Random.Range(0.0f, 100.0f) < stunChance)
        {
            enemy.Stun(stunDuration);
        }
    }

    void OnTriggerEnter(Collider pOther)
    {
        var enemy = pOther.GetComponent<EnemyAI>();
        if (enemy == null) return;
        victims.Add(enemy);
    }

    IEnumerator Reset()
    {
        // Waiting the trail's lifetime lets the trail fade before it is cleared and the shell
        // despawned.
        yield return new WaitForSecondsTimeManager(myTrail.time);
        myTrail.ResetTrailRenderer(this);
        victims.Clear();
        // Disabling the collider keeps a pooled shell from collecting victims until Activate
        // enables it again.
        this.GetComponent<SphereCollider>().enabled = false;
        GameGlobals.MainCamera.GetComponent<ShakeCamera>().DoShake(0.1f, 0.01f);
        PoolingManager.despawn(this.gameObject);
    }

    public void Activate(Vector3 pTarget)
    {
        pTarget.y = startheight;
        transform.position = pTarget;
        GetComponent<SphereCollider>().enabled = true;
        StartCoroutine("Fall");
    }

    void CheckForDamageUpgrade()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_Damage))
        {
            float upgradeAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.LAUp_Damage);
            // Damage rises by a rounded percentage: 100 damage with 20 gives 100 + 20 = 120.
            damage = damage + Mathf.RoundToInt((damage / 100f) * upgradeAmount);
        }
    }

    void CheckForOverCharge()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_OverCharged))
        {
            hasOverCharge = true;
            stunChance = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.LAUp_OverCharged);
        }
    }

    void CheckForOverPowered()
    {
        if (UpgradeFunctions.CheckIfBought(UpgradeType.LAUp_OverPowered))
        {
            stunDuration = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.LAUp_OverPowered); 
        }
    }

}
