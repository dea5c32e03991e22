/*
 * Aura that raises a tower's damage, attack frequency and range, or a defender's attack frequency,
 * by the stored upgrade amounts, and takes them off again when the object is disabled. One of the
 * SetCommandAuraLevel methods sets the amounts, applies the buff and shows the matching effect
 * object. Both add paths read target, so SetReady has to run first. The aura is valid only while
 * the source's SkillSpecialCommandAura exists and is on, on top of the base distance test.
 */
using UnityEngine;

public class AOEBuffCommandAura : AOEBuffBase
{
    public int attackSpeedUpgrade;
    public int attackDamageUpgrade;
    public int towerRangeUpgrade;
    public GameObject TowerFX;
    public GameObject UnitFX;
    /// <summary>
    /// One flag is shared by the tower and defender paths. It is set only after a buff is added,
    /// and each removal checks it, so amounts are never subtracted without an earlier addition.
    /// Removal subtracts the field values as they stand at that moment.
    /// </summary>
    bool buffApplied;
    #region changing enemy stats
    protected override void AddBuffToTower()
    {
        TowerBase tower = target.GetComponent<TowerBase>();
        if (tower == null)
            return;

        tower.AddToModifierDamage(attackDamageUpgrade);
        tower.AddToModifierAttackFrequency(attackSpeedUpgrade);
        tower.AddToModifierRange(towerRangeUpgrade);
        buffApplied = true;
    }
    protected override void AddBuffToDefender()
    {
        Defender defender = target.GetComponent<Defender>();
        if (defender == null)
            return;

        defender.AddToModifierAttackFrequency(attackSpeedUpgrade);
        buffApplied = true;
    }
    protected override void RemoveBuffFromTower()
    {
        base.RemoveBuffFromTower();

        TowerBase tower = target.GetComponent<TowerBase>();
        if (tower == null || !buffApplied)
            return;

        tower.AddToModifierDamage(0-attackDamageUpgrade);
        tower.AddToModifierAttackFrequency(0 - attackSpeedUpgrade);
        tower.AddToModifierRange(0-towerRangeUpgrade);
        buffApplied = false;
    }
    protected override void RemoveBuffFromDefender()
    {
        base.RemoveBuffFromDefender();

        Defender defender = target.GetComponent<Defender>();
        if (defender == null || !buffApplied)
            return;

        defender.AddToModifierAttackFrequency(0 - attackSpeedUpgrade);
        buffApplied = false;
    }
    #endregion

    #region leveling up
    /// <summary>
    /// skillLevel is not read here.
    /// </summary>
    public void SetCommandAuraLevelTower(int attackSpeedBuff, int attackDamageBuff,int towerRangebuff, int skillLevel)
    {
        attackSpeedUpgrade = attackSpeedBuff;
        attackDamageUpgrade = attackDamageBuff;
        towerRangeUpgrade = towerRangebuff;
        AddBuffToTower();
        TowerFX.SetActive(true);
        UnitFX.SetActive(false);
    }
    public void SetCommandAuraLevelDefender(int attackSpeedBuff, int skillLevel)
    {
        attackSpeedUpgrade = attackSpeedBuff;     
        AddBuffToDefender();
        TowerFX.SetActive(false);
        UnitFX.SetActive(true);
    }
    #endregion

    /// <summary>
    /// The checks run in order: a source exists, the source carries SkillSpecialCommandAura with
    /// isOn true, then the base distance test. Turning the skill off makes the next Update despawn
    /// the aura.
    /// </summary>
    public override bool CheckIfValid()
    {
        if (source == null)
            return false;
        SkillSpecialCommandAura skillSpecialCommandAura = source.GetComponent<SkillSpecialCommandAura>();

        if (skillSpecialCommandAura == null || skillSpecialCommandAura.isOn == false)
            return false;
        return base.CheckIfValid();
    }

}
