/*
 * Outcomes a market purchase can report, from in progress to done.
 */
namespace Dreams
{
	public enum PurchaseResult
	{
		InProgress,
		CancelledByUser,
		FailureWithinApp,
		FailureWithinMarket,
		HackedPurchase,
		Done
	}
}
