using System.Collections.Generic;

public class UnitBuffManager
{

    /// <summary>
    /// A set, so the same buff can be held only once per unit.
    /// </summary>
    private HashSet<Buff> buffList;


    public UnitBuffManager()
    {
        buffList = new HashSet<Buff>();
    }

    /// <summary>
    /// Checks if some spell buffs or debuffs has been applied to this unit, and if not, it is applied
    /// </summary>
    public bool CheckIfAlreadyAppliedAndAdd(Buff buff)
    {
        if (!buffList.Contains(buff))
        {
            buffList.Add(buff);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removing a buff that is absent does nothing.
    /// </summary>
    public void RemoveBuff(Buff buff)
    {
        if (buffList.Contains(buff))
            buffList.Remove(buff);
    }

    public void RemoveAllBuffs()
    {        
            buffList.Clear();        
    }
}
