/*
 * Identifies every enemy kind: base Thork, Krees and Elysian units and bosses, then Epic variants,
 * then None. No values are given, so each member's number is its position, and inserting or
 * reordering members changes the number of every later one. None is last: the 62 real types take 0
 * to 61, so None equals 62, the count of real types.
 */
using System;

[Serializable]
public enum EnemyType
{
	ThorkWarrior,

	ThorkRaider,

	ThorkBiterSmall,

	ThorkBiterBig,

	ThorkWarhoundSmall,

	ThorkWarhoundBig,

	ThorkWarhoundRider,

	ThorkCannoneer,

	ThorkTank,

	ThorkBossWalker,

	KreesWarrior,

	KreesArcher,

	KreesHunter,
	
	FleyesSmall,

	FleyesBig,

	KreesShaman,

	KreesPriest,

	KreesGladiator,

	KreesBrute,

	KreesBossWarlord,

	ElysianSpiderBot,

	ElysianDefender,

	ElysianSentry,
	
	ElysianBattlemaster,
	
	ElysianOverseer,
	
	ElysianAngelus,
	
	EylsianWarfront,
	
	ElysianPrime,
	
	ElysianShieldRelay,
	
	ElysianSentinelDrone,
	
	ElysianEmperorDrone,
	
	BossAskarian,

	BossAskarianCopy,

	BossAskarianCopyTwo,
	EpicThorkWarrior,
	EpicThorkRaider,
	EpicThorkBiterSmall,
	EpicThorkWarhoundSmall,
	EpicThorkWarhoundBig,
	EpicThorkWarhoundRider,
	EpicThorkCannoneer,
	EpicThorkTank,
	
	EpicKreesWarrior,
	EpicKreesArcher,
	EpicKreesHunter,
	EpicFleyesSmall,
	EpicFleyesBig,
	EpicKreesShaman,
	EpicKreesPriest,
	EpicKreesGladiator,
	EpicKreesBrute,

	EpicElysianSpiderbot,
	EpicElysianDefender,
	EpicElysianSentry,
	EpicElysianBattlemaster,
	EpicElysianOverseer,
	EpicElysianAngelus,
	EpicElysianWarfront,
	EpicElysianPrime,
	EpicElysianShieldRelay,
	EpicElysianSentileDrone,
	EpicElysianEmperorDrone, None
}
