/*
 * Gathers the level's template assets in one place, reached through the static instance. Awake
 * fills any empty inspector slot from fixed Resources paths. It then builds two lookups: the four
 * tower types mapped to their templates, and each EnemyType whose template asset exists. TowerBase
 * reads tower stats through towerTemplateDict, so a TemplateHolder has to be awake before any
 * tower runs SetReady.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the tower, tower skill, enemy and general templates of a level. Templates not set in the
/// inspector are loaded from Resources in Awake; a later TemplateHolder replaces the instance.
/// </summary>
public class TemplateHolder : MonoBehaviour
{
    public static TemplateHolder instance;

    private const string towerTemplatePath = "Templates/Towers/";
    private const string enemyTemplatePath = "Templates/Enemies/template_enemy_";

    public TowerTemplate guntowerTemplate;
    public TowerTemplate rockettowerTemplate;
    public TowerTemplate technomancerTemplate;
    public TowerTemplate barracksTemplate;
    public TowerSkillsTemplate towerSkillsTemplate;
    public GeneralStatsTemplate generalStatsTemplate;

    public Dictionary<TowerType, TowerTemplate> towerTemplateDict;
    /// <summary>
    /// Holds only the enemy types that have a template.
    /// </summary>
    public Dictionary<EnemyType, EnemyTemplate> enemyTemplateDict;

    void Awake()
    {
        // Set without checking for an existing instance, so any holder that wakes later takes over
        // every lookup.
        instance = this;
        LoadTemplates();
    }

    private void LoadTemplates()
    {
        // A template assigned in the inspector wins. Resources is used only for empty slots.
        if (guntowerTemplate == null)
            guntowerTemplate = Resources.Load<TowerTemplate>(towerTemplatePath + "template_guntower");
        if (rockettowerTemplate == null)
            rockettowerTemplate = Resources.Load<TowerTemplate>(towerTemplatePath + "template_rockettower");
        if (technomancerTemplate == null)
            technomancerTemplate = Resources.Load<TowerTemplate>(towerTemplatePath + "template_technomancer");
        if (barracksTemplate == null)
            barracksTemplate = Resources.Load<TowerTemplate>(towerTemplatePath + "template_barracks");
        if (towerSkillsTemplate == null)
            towerSkillsTemplate = Resources.Load<TowerSkillsTemplate>(towerTemplatePath + "template_tower_skills");
        if (generalStatsTemplate == null)
            generalStatsTemplate = Resources.Load<GeneralStatsTemplate>("Templates/template_general_stats");

        // Rebuilt on each Awake. A template that Resources.Load did not find is still added here,
        // as null, unlike the enemy dictionary.
        towerTemplateDict = new Dictionary<TowerType, TowerTemplate>()
        {
            { TowerType.GunTower, guntowerTemplate },
            { TowerType.RocketTower, rockettowerTemplate },
            { TowerType.Technomancer, technomancerTemplate },
            { TowerType.Barracks, barracksTemplate }
        };

        enemyTemplateDict = new Dictionary<EnemyType, EnemyTemplate>();
        // Each enum value's name is appended to the path. A value named Grunt would load
        // Templates/Enemies/template_enemy_Grunt, and a missing asset just leaves that type out.
        foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
        {
            EnemyTemplate template = Resources.Load<EnemyTemplate>(enemyTemplatePath + type);
            if (template != null)
                enemyTemplateDict.Add(type, template);
        }
    }
}
