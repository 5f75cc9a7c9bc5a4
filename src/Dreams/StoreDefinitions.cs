/*
 * Serializable holder for the IAP check URL plus currency and currency-pack lists, the same fields
 * as IAP.Definitions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dreams {
  [Serializable]
  public class StoreDefinitions {
    public string IAPCheckUrl;

    public List<IAP.Currency> Currencies         = new List<IAP.Currency>();
    public List<IAP.CurrencyPack> CurrencyPacks  = new List<IAP.CurrencyPack>();
  }
}
