// Stand-in for the CafeBazaar market's billing bridge: there is no market app here, so every purchase
// answers unpaid (failed in the market). Only a test may set AnswerPaid. It joins as a scene plugin,
// which Sandman adds, and hands itself to Dreams.Store.
using System.Collections.Generic;
using UnityEngine;

namespace SceneScripts
{
    public class CafeBazaarPlugin : MonoBehaviour, DreamSceneScript, Dreams.StoreInterface
    {
        /// <summary>
        /// False unless a test sets it; then the market answers paid and the purchase goes on to the
        /// game's server check.
        /// </summary>
        public static bool AnswerPaid;

        /// <summary>
        /// The package names whose rating page or application page was asked for, in order.
        /// </summary>
        public static readonly List<string> RatingPagesOpened = new List<string>();
        public static readonly List<string> ApplicationPagesOpened = new List<string>();

        void Start()
        {
            Dreams.Store.Instance.SetStoreInterface(this);
        }

        public string GetName()
        {
            return "CafeBazaar";
        }

        public void StartPurchase(string storeName)
        {
            if (AnswerPaid)
                Dreams.Store.PurchaseResolvedInMarket(storeName, "stand-in-token");
            else
                Dreams.Store.PurchaseFailedInMarket(Dreams.PurchaseResult.FailureWithinMarket, storeName, "No market here");
        }

        public void OpenRatingPage(string appName)
        {
            RatingPagesOpened.Add(appName);
        }

        public void OpenApplicationPage(string appName)
        {
            ApplicationPagesOpened.Add(appName);
        }
    }
}
