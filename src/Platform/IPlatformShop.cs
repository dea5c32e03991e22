namespace Platform
{
	/// <summary>
	/// Fetches the shop catalogue from a platform's services.
	/// </summary>
	public interface IPlatformShop
	{
		PlatformTask<GetShopRealMoneySymbol> GetRealMoneySymbol();

		PlatformTask<GetShopVersionData> GetVersion();

		PlatformTask<GetShopEntriesData> GetEntries();
	}
}
