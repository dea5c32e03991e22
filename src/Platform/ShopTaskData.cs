namespace Platform
{
	/// <summary>
	/// Result of IPlatformShop.GetEntries: the catalogue, and whether some goods could not be turned into entries.
	/// </summary>
	public struct GetShopEntriesData
	{
		public ShopEntry[] entries;
		public bool hasValidationErrors;
	}

	/// <summary>
	/// Result of IPlatformShop.GetVersion: the catalogue's version, raised whenever the catalogue changes.
	/// </summary>
	public struct GetShopVersionData
	{
		public uint version;
	}

	/// <summary>
	/// Result of IPlatformShop.GetRealMoneySymbol: the symbol shown beside real money prices.
	/// </summary>
	public struct GetShopRealMoneySymbol
	{
		public string realMoneySymbol;
	}
}
