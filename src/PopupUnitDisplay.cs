/*
 * Fills a popup's TextMesh labels with the base stats of whatever the current TTPManagement event
 * describes, each time the popup is enabled. OnEnable reads the event at m_eventIndex and
 * dispatches on its general type. Towers use the level1Stats of the matching template on
 * TemplateHolder.instance, enemies use the stats from enemyTemplateDict, and heroes fill nothing.
 * Every label is optional: an unassigned one is skipped, so a popup only needs the labels it
 * shows.
 */
using UnityEngine;

public class PopupUnitDisplay : MonoBehaviour
{
    //tower info
    public TextMesh m_damage;
    public TextMesh m_range;
    public TextMesh m_costs;
    /// <summary>
    /// Shows projectileSpeed, the same value that m_projectileSpeed shows for towers.
    /// </summary>
    public TextMesh m_speed;
    public TextMesh m_projectileSpeed;
    public TextMesh m_attackFrequency;
    public TextMesh m_splashDamage;

    //player info
    public TextMesh m_health;
    public TextMesh m_defense;

    //barracks info
    public TextMesh m_respawnTime;
    public TextMesh m_numberOfUnits;
    public TextMesh m_minionHealth;

    void OnEnable()
    {
        // The event list and index must be valid when the popup is enabled; the same entry is read
        // again for the tower or enemy type.
        switch (TTPManagement.instance.m_events[TTPManagement.instance.m_eventIndex].generalType)
        {
            case TypeDefinition.Tower:
                TowerSwitch(TTPManagement.instance.m_events[TTPManagement.instance.m_eventIndex].towerType);
                break;
            case TypeDefinition.Hero:
                HeroSwitch();
                break;
            case TypeDefinition.Enemy:
                EnemySwitch(TTPManagement.instance.m_events[TTPManagement.instance.m_eventIndex].enemyType);
                break;
            default:
                break;
        }
    }

    void TowerSwitch(TowerType _tower)
    {
        TowerStats towerTemplate = null;

        // Each listed tower fills the shared labels and the tower labels from its level1Stats;
        // barracks also fill the barracks labels from that object's barracks field. Unlisted tower
        // types leave all labels as they were.
        switch (_tower)
        {
            case TowerType.GunTower:
                towerTemplate = TemplateHolder.instance.guntowerTemplate.level1Stats;
                OverAllInfo(towerTemplate);
                TowerInfoFill(towerTemplate);
                break;
            case TowerType.RocketTower:
                towerTemplate = TemplateHolder.instance.rockettowerTemplate.level1Stats;
                OverAllInfo(towerTemplate);
                TowerInfoFill(towerTemplate);
                break;
            case TowerType.Technomancer:
                towerTemplate = TemplateHolder.instance.technomancerTemplate.level1Stats;
                OverAllInfo(towerTemplate);
                TowerInfoFill(towerTemplate);
                break;
            case TowerType.Barracks:
                towerTemplate = TemplateHolder.instance.barracksTemplate.level1Stats;
                OverAllInfo(towerTemplate);
                TowerInfoFill(towerTemplate);
                BarrackInfoFill(towerTemplate.barracks);
                break;
            default:
                break;
        }
    }

    void HeroSwitch()
    {

    }

    void EnemySwitch(EnemyType _enemy)
    {
        EnemyTemplate enemyTemplate = null;
        // TryGetValue leaves enemyTemplate null when the type has no entry, so the stats reads
        // below need the type to be in the dictionary.
        TemplateHolder.instance.enemyTemplateDict.TryGetValue(_enemy, out enemyTemplate);
        OverAllInfo(enemyTemplate.stats);
        UnitInfoFill(enemyTemplate.stats);
    }

    void OverAllInfo(TowerStats _stat)
    {
        if (m_damage != null)
        {
            // Shows the midpoint of the damage range, so low 10 and high 20 give 15.
            m_damage.text = ((_stat.damage.damageHigh + _stat.damage.damageLow) * 0.5f).ToString();
        }
        if (m_range != null)
        {
            m_range.text = _stat.range.ToString();
        }
        if (m_speed != null)
        {
            m_speed.text = _stat.projectileSpeed.ToString();
        }
    }

    /// <summary>
    /// Fills the same three labels as the TowerStats overload, reading UnitStats for enemies.
    /// </summary>
    void OverAllInfo(UnitStats _stat)
    {
        if (m_damage != null)
        {
            m_damage.text = ((_stat.damage.damageHigh + _stat.damage.damageLow) * 0.5f).ToString();
        }
        if (m_range != null)
        {
            m_range.text = _stat.range.ToString();
        }
        if (m_speed != null)
        {
            m_speed.text = _stat.projectileSpeed.ToString();
        }
    }

    void UnitInfoFill(UnitStats _stat)
    {
        if (m_health != null)
        {
            m_health.text = _stat.maxHealth.ToString();
        }
        if (m_defense != null)
        {
            m_defense.text = _stat.armor.ToString();
        }
    }

    void TowerInfoFill(TowerStats _towerTemplate)
    {
        if (m_costs != null)
        {
            m_costs.text = _towerTemplate.price.ToString();
        }
        if (m_projectileSpeed != null)
        {
            m_projectileSpeed.text = _towerTemplate.projectileSpeed.ToString();
        }
        if (m_attackFrequency != null)
        {
            m_attackFrequency.text = _towerTemplate.attackFrequency.ToString();
        }
        if (m_splashDamage != null)
        {
            // Midpoint of the area damage range, computed like the direct damage.
            m_splashDamage.text = ((_towerTemplate.damage.damageAOEHigh + _towerTemplate.damage.damageAOELow)* 0.5f).ToString();
        }
    }

    void BarrackInfoFill(BarracksTemplate _barrackTemplate)
    {
        if (m_respawnTime != null)
        {
            m_respawnTime.text = _barrackTemplate.respawnTime.ToString();
        }
        if (m_numberOfUnits != null)
        {
            m_numberOfUnits.text = _barrackTemplate.numberOfUnits.ToString();
        }
        if (m_minionHealth != null)
        {
            m_minionHealth.text = _barrackTemplate.respawnTime.ToString();
        }
    }

}
