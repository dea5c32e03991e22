/*
 * Stores integer tables per upgrade for barracks, gun, rocket and technomancer towers in a
 * ScriptableObject asset. OnEnable checks each array's length against a fixed size and replaces
 * any array of another length with a new zero-filled array of that size, so code that indexes
 * these tables can rely on their lengths. Most tables hold five entries and a few hold three.
 */
using UnityEngine;

public class TowerUpgTemplate : ScriptableObject
{
    //base
    public int[] Bar_Life;
    public int[] Bar_DeployRange;
    public int[] Bar_QuickRespawn;
    public int[] Bar_Regen;
    public int[] Bar_QuickRegen;
    public int[] Bar_AttSpeed;
    public int[] Bar_MadFrenzy;
    public int[] Bar_Sacrifices;
    public int[] Bar_StrongerBrew;
    public int[] Bar_MolotovMadness;

    //gunTower
    public int[] GT_Damage;
    public int[] GT_Range;
    public int[] GT_PirateDeal;
    public int[] GT_CritChance;
    public int[] GT_CritDmg;
    public int[] GT_AttSpeed;
    public int[] GT_MoreMassacre;
    public int[] GT_DeathPenalty;
    public int[] GT_GausTermination;

    //rocketTower
    public int[] RT_Damage;
    public int[] RT_Range;
    public int[] RT_StunChance;
    public int[] RT_StunVul;
    public int[] RT_PirateDeal;
    public int[] RT_HellfireMisslesStorm;
    public int[] RT_JudgementDay;
    public int[] RT_PlasmaAgony;
    public int[] RT_PlasmaExplosion;

    //technnomancer
    public int[] Tech_Damage;
    public int[] Tech_Range;
    public int[] Tech_AttSpeed;
    public int[] Tech_SlowChance;
    public int[] Tech_SlowTimeInc;
    public int[] Tech_ArmorDegen;
    public int[] Tech_StormRange;
    public int[] Tech_BeamDmg;
    public int[] Tech_CoreCremation;
    /// <summary>
    /// A length that already matches is left untouched, so values edited in the asset survive. Each
    /// check reads Length, so every array has to be non-null by the time this runs. Each array is
    /// handled on its own, so the order of the groups has no effect.
    /// </summary>
    private void OnEnable()
    {
        // Replacing an array drops its old values. For example, a Tech_Damage of length 4 holding
        // 1, 2, 3 and 4 becomes five zeros, not the old four values plus a zero.
        if (Tech_Damage.Length != 5)
        {
            Tech_Damage = new int[5];
        }

        if (Tech_Range.Length != 5)
        {
            Tech_Range = new int[5];
        }

        if (Tech_AttSpeed.Length != 5)
        {
            Tech_AttSpeed = new int[5];
        }

        if (Tech_SlowChance.Length != 5)
        {
            Tech_SlowChance = new int[5];
        }

        if (Tech_SlowTimeInc.Length != 5)
        {
            Tech_SlowTimeInc = new int[5];
        }

        if (Tech_ArmorDegen.Length != 5)
        {
            Tech_ArmorDegen = new int[5];
        }

        // Tech_StormRange is sized to three entries, unlike the other technomancer tables.
        if (Tech_StormRange.Length != 3)
        {
            Tech_StormRange = new int[3];
        }

        if (Tech_BeamDmg.Length != 5)
        {
            Tech_BeamDmg = new int[5];
        }

        if (Tech_CoreCremation.Length != 5)
        {
            Tech_CoreCremation = new int[5];
        }

        //reiforcement
        if (Bar_Life.Length != 5)
        {
            Bar_Life = new int[5];
        }

        if (Bar_DeployRange.Length != 5)
        {
            Bar_DeployRange = new int[5];
        }

        if (Bar_QuickRespawn.Length != 5)
        {
            Bar_QuickRespawn = new int[5];
        }

        if (Bar_Regen.Length != 5)
        {
            Bar_Regen = new int[5];
        }

        // Bar_QuickRegen and Bar_Sacrifices are the three-entry barracks tables; the rest of this
        // group hold five.
        if (Bar_QuickRegen.Length != 3)
        {
            Bar_QuickRegen = new int[3];
        }

        if (Bar_AttSpeed.Length != 5)
        {
            Bar_AttSpeed = new int[5];
        }

        if (Bar_MadFrenzy.Length != 5)
        {
            Bar_MadFrenzy = new int[5];
        }

        if (Bar_Sacrifices.Length != 3)
        {
            Bar_Sacrifices = new int[3];
        }

        if (Bar_StrongerBrew.Length != 5)
        {
            Bar_StrongerBrew = new int[5];
        }

        if(Bar_MolotovMadness.Length != 5)
        {
            Bar_MolotovMadness = new int[5];
        }

        //guntower
        if(GT_Damage.Length != 5)
        {
            GT_Damage = new int[5];
        }

        if(GT_Range.Length != 5)
        {
            GT_Range = new int[5];
        }

        // In the gun tower group, GT_PirateDeal, GT_DeathPenalty and GT_GausTermination hold three
        // entries, and the others hold five.
        if(GT_PirateDeal.Length != 3)
        {
            GT_PirateDeal = new int[3];
        }

        if(GT_CritChance.Length != 5)
        {
            GT_CritChance = new int[5];
        }

        if(GT_CritDmg.Length != 5)
        {
            GT_CritDmg = new int[5];
        }

        if(GT_AttSpeed.Length != 5)
        {
            GT_AttSpeed = new int[5];
        }

        if (GT_MoreMassacre.Length != 5)
        {
            GT_MoreMassacre = new int[5];
        }

        if(GT_DeathPenalty.Length != 3)
        {
            GT_DeathPenalty = new int[3];
        }

        if (GT_GausTermination.Length != 3)
        {
            GT_GausTermination = new int[3];
        }

        //rocket tower
        if(RT_Damage.Length != 5)
        {
            RT_Damage = new int[5];
        }

        if(RT_Range.Length != 5)
        {
            RT_Range = new int[5];
        }

        if(RT_StunChance.Length != 5)
        {
            RT_StunChance = new int[5];
        }

        if(RT_StunVul.Length != 5)
        {
            RT_StunVul = new int[5];
        }

        // RT_PirateDeal is the only rocket tower table with three entries.
        if(RT_PirateDeal.Length != 3)
        {
            RT_PirateDeal = new int[3];
        }

        if(RT_HellfireMisslesStorm.Length != 5)
        {
            RT_HellfireMisslesStorm = new int[5];
        }

        if(RT_JudgementDay.Length != 5)
        {
            RT_JudgementDay = new int[5];
        }

        if(RT_PlasmaAgony.Length != 5)
        {
            RT_PlasmaAgony = new int[5];
        }

        if(RT_PlasmaExplosion.Length != 5)
        {
            RT_PlasmaExplosion = new int[5];
        }
    }
}
