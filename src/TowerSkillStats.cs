using System;

/// <summary>Display data of one tower skill in the tower skills template; Name is what its tooltip shows.</summary>
[Serializable]
public abstract class TowerSkillStats
{
    public abstract string Name { get; }

    public abstract void ShowStats();
}
