/*
 * Runs a timed aura that buffs towers and defenders around it. Trigger, when ready, sets isOn,
 * starts the timer and buffs every tower and defender already inside range. While isOn is set,
 * OnTriggerEnter buffs those that enter later. Each buff is a pooled AOEBuffCommandAura given the
 * current level values and parented to its target. After activeTime, the level's VFX is hidden and
 * isOn is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillSpecialCommandAura : SkillBase
{
    /// <summary>
    /// Starts at 20 so the default level case keeps a speed buff. The other buffs start at zero.
    /// </summary>
    private int attackSpeedBuff = 20;
    private int attackDamageBuff;
    private int towerRangeBuff;
    private int skillLevel;

    //aura duration
    private int activeTime = 12;

    public float range;
    public List<GameObject> m_skillLevelVFX;

    public GameObject AOEBuff;

    public void Start()
    {
        skillCoolDownDuration = 50f;
    }

    public override void GetSkillLevel(int lvl)
    {
        skillLevel = lvl;
        // Range grows in place by 50, 75 or 100 percent, so a base of 10 becomes 15, 17.5 or 20. A
        // second call scales the already grown value.
        switch (lvl)
        {
            default:
                break;
            
            case 1:
                range += range / 100 * 50;
                attackSpeedBuff = 20;
                break;
                
            case 2:
                range += range / 100 * 75;
                attackSpeedBuff = 40;
                towerRangeBuff = 25;
                break;
                
            case 3:
                range += range / 100 * 100;
                attackSpeedBuff = 40;
                towerRangeBuff = 25;
                attackDamageBuff = 20;
                break;
        }
    }
    
    void OnTriggerEnter(Collider coll)
    {
        if (isOn)
        {
            TowerBase tower = coll.GetComponent<TowerBase>();
            Defender defender = coll.GetComponent<Defender>();
            // An object with both a TowerBase and a Defender gets one buff for each.
            if(tower != null)
            {
                AddBuffObject(tower);
            }

            if(defender != null)
            {
                AddBuffDefenders(defender);
            }
        }
    }

    void GetInitialTowers()
    {
        // No layer mask is given, so every collider in range is checked and the GetComponent
        // lookup does the filtering.
        Collider[] detectedColliders = Physics.OverlapSphere(transform.position, range);
        if (detectedColliders == null)
        {
            return;
        }

        for (int i = 0; i < detectedColliders.Length; i++)
        {
            TowerBase tower = detectedColliders[i].GetComponent<TowerBase>();
            if (tower != null)
            {
                AddBuffObject(tower);
            }
        }
    }
    
    void GetInitialDefenders()
    {
        Collider[] detectedColliders = Physics.OverlapSphere(transform.position, range);
        if (detectedColliders == null)
        {
            return;
        }

        for (int i = 0; i < detectedColliders.Length; i++)
        {
            Defender defender = detectedColliders[i].GetComponent<Defender>();
            if (defender != null)
            {
                AddBuffDefenders(defender);
            }
        }
    }

    private void AddBuffObject(TowerBase tower)
    {
        GameObject buffObject = PoolingManager.spawn(AOEBuff, tower.transform.position, Quaternion.identity);

        AOEBuffCommandAura aoeBuffCommandAura = buffObject.GetComponent<AOEBuffCommandAura>();
        aoeBuffCommandAura.SetReady(this, tower, range);
        // Towers get speed, damage and range values, while defenders get only the speed value.
        aoeBuffCommandAura.SetCommandAuraLevelTower(attackSpeedBuff, attackDamageBuff, towerRangeBuff, skillLevel);
        aoeBuffCommandAura.transform.parent =
            tower.transform; //setting parent so we do not need to update the buff location every frame
    }

    private void AddBuffDefenders(Defender defenders)
    {
        GameObject buffObject = PoolingManager.spawn(AOEBuff, defenders.transform.position, Quaternion.identity);

        AOEBuffCommandAura aoeBuffCommandAura = buffObject.GetComponent<AOEBuffCommandAura>();
        aoeBuffCommandAura.SetReady(this, defenders, range);
        aoeBuffCommandAura.SetCommandAuraLevelDefender( attackSpeedBuff, skillLevel);
        aoeBuffCommandAura.transform.parent =
            defenders.transform; //setting parent so we do not need to update the buff location every frame
    }

    public override void Trigger()
    {
        if (isReady)
        {
            isOn = true;
            base.Trigger();
            StartCoroutine(CommandAuraActivated());
            GetInitialTowers();
            GetInitialDefenders();
        }
    }

    public override void DoActivation()
    {
        // m_skillLevelVFX needs an entry at the index of every level used, including 0 if
        // GetSkillLevel never ran.
        m_skillLevelVFX[skillLevel].SetActive(true);
    }


    public override void DoDeActivation()
    {
        m_skillLevelVFX[skillLevel].SetActive(false);
    }

    IEnumerator CommandAuraActivated()
    {
        isOn = true;
        // Waits activeTime, 12, through the game time manager.
        yield return new WaitForSecondsTimeManager(activeTime);
        DoDeActivation();
        isOn = false;
    }
}
