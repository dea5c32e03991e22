/// <summary>
/// Tower icon states, with explicit values 0 through 10 in order.
/// </summary>
public enum SelectedTowerIcon { None = 0, Locked = 1, Upgrade = 2, Upgrade4A = 3, Upgrade4B = 4, Upgrade4ALocked = 5, Upgrade4BLocked = 6, Sell = 7, Skill1 = 8, Skill2 = 9, Skill3 = 10 }
