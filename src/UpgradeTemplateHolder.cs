/*
 * Keeps one holder across scene loads that maps each upgrade type to its upgrade definition. Each
 * getter loads its template asset from Resources on first call and caches it. SetupDict calls all
 * seven getters during Awake and copies each template's upgrades into one dictionary keyed by
 * type, which GetUpgrade reads from. Templates loaded before Awake stay cached and are reused by
 * SetupDict.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeTemplateHolder : Singleton<UpgradeTemplateHolder>
{
    private GuntowerUpgradesTemplate guntowerUpgradesTemplate;
    private RockettowerUpgradesTemplate rockettowerUpgradesTemplate;
    private TechnomancerUpgradesTemplate technomancerUpgradesTemplate;
    private BarracksUpgradesTemplate barracksUpgradesTemplate;
    private GamePlayUpgradesTemplate gamePlayUpgradesTemplate;
    private ReinforcementUpgradesTemplate reinforcementUpgradesTemplate;
    private LaserUpgradesTemplate laserUpgradesTemplate;

    private Dictionary<UpgradeType, UpgradeBase> upgrades;

    protected override void Awake()
    {
        base.Awake();
        // Keeps the holder and its loaded templates alive across scene changes.
        DontDestroyOnLoad(this);
        SetupDict();
    }

    public GuntowerUpgradesTemplate GetGuntowerUpgrades()
    {
        // Resources.Load runs only while the field is null; a missing asset makes Load return
        // null, so the next call tries again.
        if (guntowerUpgradesTemplate == null)
            guntowerUpgradesTemplate = Resources.Load<GuntowerUpgradesTemplate>("Templates/Upgrades/template_guntower_upgrades");

        return guntowerUpgradesTemplate;
    }
    public RockettowerUpgradesTemplate GetRockettowerUpgrades()
    {
        if (rockettowerUpgradesTemplate == null)
            rockettowerUpgradesTemplate = Resources.Load<RockettowerUpgradesTemplate>("Templates/Upgrades/template_rocket_upgrades");

        return rockettowerUpgradesTemplate;
    }
    public TechnomancerUpgradesTemplate GetTechnomancerUpgrades()
    {
        if (technomancerUpgradesTemplate == null)
            technomancerUpgradesTemplate = Resources.Load<TechnomancerUpgradesTemplate>("Templates/Upgrades/template_technomancer_upgrades");

        return technomancerUpgradesTemplate;
    }
    public BarracksUpgradesTemplate GetBarracksUpgrades()
    {
        if (barracksUpgradesTemplate == null)
            barracksUpgradesTemplate = Resources.Load<BarracksUpgradesTemplate>("Templates/Upgrades/template_barracks_upgrades");

        return barracksUpgradesTemplate;
    }
    public ReinforcementUpgradesTemplate GetReinforcementUpgrades() {
        if (reinforcementUpgradesTemplate == null)
            reinforcementUpgradesTemplate = Resources.Load<ReinforcementUpgradesTemplate>("Templates/Upgrades/template_reinforcement_upgrades");

        return reinforcementUpgradesTemplate;
    }
    public LaserUpgradesTemplate GetLaserUpgrades() {
        if (laserUpgradesTemplate == null)
            laserUpgradesTemplate = Resources.Load<LaserUpgradesTemplate>("Templates/Upgrades/template_laser_upgrades");

        return laserUpgradesTemplate;
    }
    public GamePlayUpgradesTemplate GetGamePlayUpgrades()
    {
        if (gamePlayUpgradesTemplate == null)
            gamePlayUpgradesTemplate = Resources.Load<GamePlayUpgradesTemplate>("Templates/Upgrades/template_gameplay_upgrades");

        return gamePlayUpgradesTemplate;
    }

    private void SetupDict()
    {
        // Dictionary.Add throws on a duplicate key, so no two templates may hold the same
        // UpgradeType; a clash stops the remaining templates from being added.
        upgrades = new Dictionary<UpgradeType, UpgradeBase>();
        // Templates are read in a fixed order, and any template that fails to load throws here and
        // leaves the dictionary partly filled.
        foreach (UpgradeBase u in GetGuntowerUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetRockettowerUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetTechnomancerUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetBarracksUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetGamePlayUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetReinforcementUpgrades().upgrades)
            upgrades.Add(u.type, u);

        foreach (UpgradeBase u in GetLaserUpgrades().upgrades)
            upgrades.Add(u.type, u);
    }

    public UpgradeBase GetUpgrade(UpgradeType type)
    {
        // Throws KeyNotFoundException for a type found in no template, and fails on a null
        // dictionary if called before Awake has run.
        return upgrades[type];
    }
}
