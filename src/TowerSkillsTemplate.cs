/*
 * Keeps a stats object for each tower skill in a ScriptableObject asset and exposes them through a
 * dictionary keyed by TowerSkillType. On each OnEnable, SetupTowerSkillStats first creates any
 * stats field that is still null and then builds a new dictionary from the fields. Because the
 * dictionary is rebuilt from the fields every time, it holds the current field objects. It is null
 * until the asset has been enabled, so lookups have to wait for that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TowerSkillsTemplate : ScriptableObject
{
    public MassacreStats massacreStats;
    public VoidfireMunitionStats voidfireMunitionStats;
    public OverPoweredShotStats overPoweredShotStats;
    public PainMakerStats painMakerStats;
    public ItsNuclearStats itsNuclearStats;
    public HellfireRocketsStats hellfireRocketsStats;
    public ItBurnsStats itBurnsStats;
    public PlasmaExplosionStats plasmaExplosionStats;
    public VoidStormStats voidStormStats;
    public VoidBeamStats voidBeamStats;
    public VoidChainStats voidChainStats;
    public FireRingStats fireRingStats;
    public IncinerateStats incinerateStats;
    public MeltStats meltStats;
    public IgniteStats igniteStats;
    public SelfDestructStats selfDestructStats;
    public ScavengerStats scavengerStats;
    public DrunkenFrenzyStats drunkenFrenzyStats;
    public MolotovCoctailsStats molotovCoctailsStats;

    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map exists only after
    /// SetupTowerSkillStats has run, and it is rebuilt each time. It holds 19 entries, one per
    /// stats field above.
    /// </summary>
    public Dictionary<TowerSkillType, TowerSkillStats> towerSkillStats;

    private void OnEnable()
    {
        SetupTowerSkillStats();
    }

    /// <summary>
    /// Each field is checked on its own, so stats saved in the asset are kept and only missing ones
    /// get their class defaults. For example, a missing scavengerStats gets 2, 3 and 4 drones.
    /// </summary>
    private void SetupTowerSkillStats()
    {
        if (massacreStats == null)
        {
            massacreStats = new MassacreStats();
        }

        if (overPoweredShotStats == null)
        {
            overPoweredShotStats = new OverPoweredShotStats();
        }

        if (voidfireMunitionStats == null)
        {
            voidfireMunitionStats = new VoidfireMunitionStats();
        }

        if (painMakerStats == null)
        {
            painMakerStats = new PainMakerStats();
        }

        if (itsNuclearStats == null)
        {
            itsNuclearStats = new ItsNuclearStats();
        }

        if (hellfireRocketsStats == null)
        {
            hellfireRocketsStats = new HellfireRocketsStats();
        }

        if (itBurnsStats == null)
        {
            itBurnsStats = new ItBurnsStats();
        }

        if (plasmaExplosionStats == null)
        {
            plasmaExplosionStats = new PlasmaExplosionStats();
        }

        if (voidStormStats == null)
        {
            voidStormStats = new VoidStormStats();
        }

        if (voidBeamStats == null)
        {
            voidBeamStats = new VoidBeamStats();
        }

        if (voidChainStats == null)
        {
            voidChainStats = new VoidChainStats();
        }

        if (fireRingStats == null)
        {
            fireRingStats = new FireRingStats();
        }

        if (incinerateStats == null)
        {
            incinerateStats = new IncinerateStats();
        }

        if (meltStats == null)
        {
            meltStats = new MeltStats();
        }

        if (igniteStats == null)
        {
            igniteStats = new IgniteStats();
        }

        if (selfDestructStats == null)
        {
            selfDestructStats = new SelfDestructStats();
        }

        if (scavengerStats == null)
        {
            scavengerStats = new ScavengerStats();
        }

        if (drunkenFrenzyStats == null)
        {
            drunkenFrenzyStats = new DrunkenFrenzyStats();
        }

        if (molotovCoctailsStats == null)
        {
            molotovCoctailsStats = new MolotovCoctailsStats();
        }

        // A fresh dictionary is made on each call, so the Add calls below never meet an existing
        // key; Add would throw on a duplicate. The values are the same objects as the fields, so a
        // change made through either one is seen by both. A TowerSkillType not added here has no
        // entry.
        towerSkillStats = new Dictionary<TowerSkillType, TowerSkillStats>();
        towerSkillStats.Add(TowerSkillType.Massacre, massacreStats);
        towerSkillStats.Add(TowerSkillType.VoidfireMunition, voidfireMunitionStats);
        towerSkillStats.Add(TowerSkillType.OverpoweredShot, overPoweredShotStats);
        towerSkillStats.Add(TowerSkillType.PainMaker, painMakerStats);
        towerSkillStats.Add(TowerSkillType.ItsNuclear, itsNuclearStats);
        towerSkillStats.Add(TowerSkillType.HellfireRockets, hellfireRocketsStats);
        towerSkillStats.Add(TowerSkillType.ItBurns, itBurnsStats);
        towerSkillStats.Add(TowerSkillType.PlasmaExplosion, plasmaExplosionStats);
        towerSkillStats.Add(TowerSkillType.VoidStorm, voidStormStats);
        towerSkillStats.Add(TowerSkillType.VoidBeam, voidBeamStats);
        towerSkillStats.Add(TowerSkillType.VoidChain, voidChainStats);
        towerSkillStats.Add(TowerSkillType.FireRing, fireRingStats);
        towerSkillStats.Add(TowerSkillType.Incinerate, incinerateStats);
        towerSkillStats.Add(TowerSkillType.Melt, meltStats);
        towerSkillStats.Add(TowerSkillType.Ignite, igniteStats);
        towerSkillStats.Add(TowerSkillType.SelfDestruct, selfDestructStats);
        towerSkillStats.Add(TowerSkillType.Scavenger, scavengerStats);
        towerSkillStats.Add(TowerSkillType.DrunkenFrenzy, drunkenFrenzyStats);
        towerSkillStats.Add(TowerSkillType.MolotovCocktails, molotovCoctailsStats);
    }
}
