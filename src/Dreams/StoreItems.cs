/*
 * Plain field holders for currency and currency-pack entries, with no behavior of their own.
 */
using UnityEngine;

namespace Dreams
{
	public class Currency
	{
		public string Title;
		public string StoreName;
		public string Detail;
	}

	public class CurrencyPack
	{
		public string Title;
		public string StoreName;
		public string Currency;
		public int Amount;
		public string Detail;
	}
}
