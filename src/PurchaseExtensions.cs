/*
 * Extension methods map Markets and Dreams.PurchaseResult values to integer codes through two
 * static lookup tables. A value missing from a table makes the dictionary indexer throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PurchaseExtensions
{
    static Dictionary<Markets, int> mBackendIndexForMarkets = new Dictionary<Markets, int>()
    {
        { Markets.CafeBazaar, 1 }
    ,   { Markets.IranApps, 2 }
    ,   { Markets.Myket, 3 }
    };

    static Dictionary<Dreams.PurchaseResult, int> mBackendIndexForPurchaseResults = new Dictionary<Dreams.PurchaseResult, int>()
    {
      { Dreams.PurchaseResult.InProgress, 0 }
    ,   { Dreams.PurchaseResult.CancelledByUser, 1 }
    ,   { Dreams.PurchaseResult.FailureWithinApp, 2 }
    ,   { Dreams.PurchaseResult.FailureWithinMarket, 2 }
    ,   { Dreams.PurchaseResult.HackedPurchase, 3 }
    ,   { Dreams.PurchaseResult.Done, 4 }
    };

    public static int GetBackendIndex(this Markets market)
    {
        return mBackendIndexForMarkets[market];
    }

    public static int GetBackendIndex(this Dreams.PurchaseResult purchaseResult)
    {
        return mBackendIndexForPurchaseResults[purchaseResult];
    }
}
