using System;

/// <summary>
/// One shop item as listed in ShopCategories' inspector lists; nothing reads its contents in code.
/// </summary>
[Serializable]
public class ItemDefinition
{
}
