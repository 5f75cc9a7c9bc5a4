using System;
using System.Collections.Generic;

namespace Dreams.IAP {
  [Serializable]
  public class Currency {
    public string Title;
    public string StoreName; // Name in App Store - C# code or parsing relies on matching against this value
    public string Detail;
  }

  [Serializable]
  public class CurrencyPack {
    public string Title;
    public string StoreName; // Name in App Store - C# code or parsing relies on matching against this value
    public string Currency; // Resource name
    public int Amount;
    public string Detail;
  }

  [Serializable]
  public class Definitions {
    public string IAPCheckUrl;

    /// <summary>
    /// Lists start empty rather than null, so callers can iterate them when no entries are
    /// supplied.
    /// </summary>
    public List<Currency> Currencies 	                 = new List<Currency>();
    public List<CurrencyPack> CurrencyPacks 	           = new List<CurrencyPack>();
  }
}
