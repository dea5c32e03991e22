/*
 * Maps a tower type, its level-4 branch and a skill slot to a TowerSkillType, and lists the skill
 * stats for a whole tower type. GetTowerSkillType dispatches on tower type to one private lookup
 * per tower. Each lookup handles branches A and B with slots Skill1 and Skill2 and falls back to
 * None. GetAllSkillStatsForTower builds a fixed list of skill types per tower and reads each one's
 * stats from the template.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public static class TowerSkillFunctions
{
	/// <summary>
	/// Tower types other than the four listed return None. Example: RocketTower, branch B, Skill2
	/// gives PlasmaExplosion.
	/// </summary>
	public static TowerSkillType GetTowerSkillType(TowerType towerType, Lvl4Type lvl4Type,
		TowerSkillNumber towerSkillNumber)
	{
		switch (towerType)
		{
			case TowerType.GunTower:
				return GetGuntowerSkillType(lvl4Type, towerSkillNumber);
			case TowerType.RocketTower:
				return GetRockettowerSkillType(lvl4Type, towerSkillNumber);
			case TowerType.Technomancer:
				return GetTechnomancerSkillType(lvl4Type, towerSkillNumber);
			case TowerType.Barracks:
				return GetBarracksSkillType(lvl4Type, towerSkillNumber);
			default:
				return TowerSkillType.None;
		}
	}

	/// <summary>
	/// A branch of None, or any slot other than Skill1 and Skill2, breaks out of the switch and
	/// returns None; the other three lookups follow the same shape.
	/// </summary>
	private static TowerSkillType GetGuntowerSkillType(Lvl4Type lvl4Type, TowerSkillNumber towerSkillNumber)
	{
		switch (lvl4Type)
		{
			case Lvl4Type.A:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.Massacre;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.VoidfireMunition;
				}

				break;
			case Lvl4Type.B:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.OverpoweredShot;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.PainMaker;
				}

				break;
		}

		return TowerSkillType.None;
	}

	private static TowerSkillType GetRockettowerSkillType(Lvl4Type lvl4Type, TowerSkillNumber towerSkillNumber)
	{
		switch (lvl4Type)
		{
			case Lvl4Type.A:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.ItsNuclear;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.HellfireRockets;
				}

				break;
			case Lvl4Type.B:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.ItBurns;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.PlasmaExplosion;
				}

				break;
		}

		return TowerSkillType.None;
	}

	private static TowerSkillType GetTechnomancerSkillType(Lvl4Type lvl4Type, TowerSkillNumber towerSkillNumber)
	{
		switch (lvl4Type)
		{
			case Lvl4Type.A:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.VoidStorm;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.VoidChain;
				}

				break;
			case Lvl4Type.B:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.FireRing;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.Incinerate;
				}

				break;
		}

		return TowerSkillType.None;
	}
	
	/// <summary>
	/// Branch A holds SelfDestruct and Scavenger, and Barracks.DoLvl4Upgrade registers its droids
	/// with a droid manager only for that branch.
	/// </summary>
	private static TowerSkillType GetBarracksSkillType(Lvl4Type lvl4Type, TowerSkillNumber towerSkillNumber)
	{
		switch (lvl4Type)
		{
			case Lvl4Type.A:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.SelfDestruct;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.Scavenger;
				}

				break;
			case Lvl4Type.B:
				switch (towerSkillNumber)
				{
					case TowerSkillNumber.Skill1:
						return TowerSkillType.MolotovCocktails;
					case TowerSkillNumber.Skill2:
						return TowerSkillType.DrunkenFrenzy;
				}

				break;
		}

		return TowerSkillType.None;
	}

	/// <summary>
	/// For Technomancer the list includes VoidBeam, which no branch and slot pair maps to. The
	/// order here is not slot order: for Barracks, DrunkenFrenzy comes before MolotovCocktails.
	/// </summary>
	public static List<TowerSkillStats> GetAllSkillStatsForTower(TowerType type, TowerSkillsTemplate towerSkillsTemplate)
	{
		var towerSkillTypes = new List<TowerSkillType>();
		switch (type)
		{
			case TowerType.GunTower:
				towerSkillTypes.Add(TowerSkillType.Massacre);
				towerSkillTypes.Add(TowerSkillType.VoidfireMunition);
				towerSkillTypes.Add(TowerSkillType.OverpoweredShot);
				towerSkillTypes.Add(TowerSkillType.PainMaker);
				break;
			case TowerType.RocketTower:
				towerSkillTypes.Add(TowerSkillType.ItsNuclear);
				towerSkillTypes.Add(TowerSkillType.HellfireRockets);
				towerSkillTypes.Add(TowerSkillType.ItBurns);
				towerSkillTypes.Add(TowerSkillType.PlasmaExplosion);
				break;
			case TowerType.Technomancer:
				towerSkillTypes.Add(TowerSkillType.VoidStorm);
				towerSkillTypes.Add(TowerSkillType.VoidChain);
				towerSkillTypes.Add(TowerSkillType.VoidBeam);
				towerSkillTypes.Add(TowerSkillType.FireRing);
				towerSkillTypes.Add(TowerSkillType.Incinerate);
				break;
			case TowerType.Barracks:
				towerSkillTypes.Add(TowerSkillType.SelfDestruct);
				towerSkillTypes.Add(TowerSkillType.Scavenger);
				towerSkillTypes.Add(TowerSkillType.DrunkenFrenzy);
				towerSkillTypes.Add(TowerSkillType.MolotovCocktails);
				break;
		}

		// An unlisted tower type leaves towerSkillTypes empty and so yields an empty result;
		// otherwise there is one stats entry per type, read by indexing the template's
		// towerSkillStats.
		var towerSkillStatsOutput = new List<TowerSkillStats>();
		foreach (var towerSkillType in towerSkillTypes)
		{
			towerSkillStatsOutput.Add(towerSkillsTemplate.towerSkillStats[towerSkillType]);
		}

		return towerSkillStatsOutput;
	}
}
