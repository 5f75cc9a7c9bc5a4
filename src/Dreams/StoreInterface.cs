namespace Dreams
{
	/// <summary>
	/// The market bridge that Store hands purchases to; it reports back through
	/// Store.PurchaseResolvedInMarket or Store.PurchaseFailedInMarket.
	/// </summary>
	public interface StoreInterface
	{
		void StartPurchase(string storeName);
		void OpenRatingPage(string appName);
		void OpenApplicationPage(string appName);
	}
}
