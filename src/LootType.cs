/// <summary>
/// Four loot categories with implicit values 0 through 3.
/// </summary>
public enum LootType
{
	Hero, Tower, Consumable, Skin
}
