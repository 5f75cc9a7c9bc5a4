/*
 * Describes the outcome of one store purchase, built only through the two factories because the
 * constructor is private. A success carries PurchaseResult.Done and the token with no message, and
 * a failure carries the given result and message with no token.
 */
namespace Dreams
{
	public class Purchase
	{
		private string mStoreName;
		private string mToken;
		private PurchaseResult mResult;
		private string mMessage;

		private Purchase() {}

		public string StoreName { get { return mStoreName; } }
		public string Token { get { return mToken; } }
		public PurchaseResult Result { get { return mResult; } }
		public string Message { get { return mMessage; } }

		public static Purchase CreateSuccessfulPurchase(string storeName, string token)
		{
			return new Purchase() { mResult = PurchaseResult.Done, mStoreName = storeName, mToken = token };
		}

		public static Purchase CreateFailedPurchase(string storeName, PurchaseResult state, string message)
		{
			return new Purchase() { mStoreName = storeName, mResult = state, mMessage = message };
		}

		public override string ToString()
		{
			return string.Format("[{0}, {1}, {2}, {3}]", mResult.ToString(), mStoreName, mToken, mMessage);
		}
	}
}
