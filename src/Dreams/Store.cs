/*
 * Loads store definitions from a JSON text asset, passes purchases to a platform StoreInterface,
 * and checks market-approved purchases against a server before reporting them. Every outcome ends
 * in FinishPurchase, which logs it and raises OnPurchase. In the editor a purchase succeeds at
 * once with the token "editor". SetupShop must have run before a check, because the check URL
 * comes from the loaded definitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Dreams {
	public class Store : Singleton<Store>, IUndestructible {
		
		private static StoreInterface mStoreImp;
		private static StoreDefinitions mAssetData;

		public delegate void PurchaseCallback(Purchase purchaseInfo);
		public static event PurchaseCallback OnPurchase;
		public static StoreDefinitions AssetData {
			get { return mAssetData; }
		}

		public void SetupShop() {
			try {
				// A missing asset or invalid JSON throws inside the try, and the catch puts a
				// default StoreDefinitions in place.
				string storeData = Resources.Load<TextAsset>("Dreams/Dreams").text;
				mAssetData = JsonConvert.DeserializeObject<StoreDefinitions>(storeData);
				if (!Application.isEditor) {
					Log.df("[Store] Loaded {0} currencies and {1} currency packs", mAssetData.Currencies.Count, mAssetData.CurrencyPacks.Count);
				}
			} catch (Exception e) {
				Log.e("[Store] Could not read IAP asset data with exception " + e.Message);
				mAssetData = new StoreDefinitions();
			}
		}

		/// <summary>
		/// This instance method sets the static implementation used by every static member.
		/// </summary>
		public void SetStoreInterface(StoreInterface storeImp) {
			mStoreImp = storeImp;
			MarketInfo.AssignStore(storeImp);
		}

		public static void InitiatePurchase(string storeName) {
			if (Application.isEditor) {
				Log.d("[Store] Application is running in editor. Authorizing purchase for " + storeName);
				FinishPurchase(Purchase.CreateSuccessfulPurchase(storeName, "editor"));
				return;
			}
			// Outside the editor, with no implementation set, the purchase is dropped after
			// logging and OnPurchase is not raised.
			if (mStoreImp == null) {
				Log.e("[Store] No store implementation set to continue with purchase");
				return;
			}
			Log.d("[Store] Purchase started for: " + storeName);
			mStoreImp.StartPurchase(storeName);
		}

		public static void PurchaseResolvedInMarket(string storeName, string token) {

            // Runs CheckPurchase on the Store singleton: a reply code of exactly "200" succeeds,
            // any other parsed code becomes HackedPurchase, and a request error becomes
            // FailureWithinMarket.
            Singleton<Store>.Instance.StartCoroutine(CheckPurchase(storeName, token,
                (result) => {
                    var purchase = result.code == "200" ? 
                        Purchase.CreateSuccessfulPurchase(storeName, token) : 
                        Purchase.CreateFailedPurchase(storeName, PurchaseResult.HackedPurchase, "Purchase is hacked.");
                    FinishPurchase(purchase);
                },
                (error) => FinishPurchase(Purchase.CreateFailedPurchase(storeName, PurchaseResult.FailureWithinMarket, "FailureWithinMarket"))
            ));
		}

		public static void PurchaseFailedInMarket(PurchaseResult reason, string storeName, string message) {
			FinishPurchase(Purchase.CreateFailedPurchase(storeName, reason, message));
		}

		private static IEnumerator CheckForCredebility(string storeName, string token) {
			var form = new WWWForm();
			form.AddField("programId", ProjectInfo.AndroidBundleName);
			form.AddField("productId", storeName);
			form.AddField("purchaseToken", token);
			form.AddField("storeId", Markets.CafeBazaar.ToString());

			var isCredible = false;
			// Makes up to three posts, with a 5 s pause after each failed one except the last; for
			// example, fail, fail, pass waits about 10 s in total besides the requests themselves.
			for (int i = 0; i < 3 && !isCredible; i++) {
                var request = new WWW(mAssetData.IAPCheckUrl, form);
                yield return request;
                // A reply counts as credible when its text begins with "200".
                isCredible = request.text.StartsWith("200");
                if (!isCredible && i != 2) {
                    yield return new WaitForSecondsRealtime(5f); // Five seconds to wait between retry
				}
			}
			var purchase = isCredible ? Purchase.CreateSuccessfulPurchase(storeName, token) : Purchase.CreateFailedPurchase(storeName, PurchaseResult.HackedPurchase, "Purchase is hacked.");
			FinishPurchase(purchase);
		}

		private static void FinishPurchase(Purchase thePurchase) {
			Log.d("[Store] Purchase resolution completed: " + thePurchase);
			if (OnPurchase != null) {
				OnPurchase(thePurchase);
			}
		}

		/// <summary>
		/// On a request error, onError gets the reply text rather than the error string and onDone
		/// is skipped; otherwise the text is parsed into a Respond.
		/// </summary>
		private static IEnumerator CheckPurchase(string id, string token, Action<Respond> onDone, Action<string> onError) {
            var url = mAssetData.IAPCheckUrl;
			var form = new WWWForm();
			form.AddField("market", "CafeBazaar");
			form.AddField("bundle_id", Application.bundleIdentifier);
			form.AddField("item_id", id);
            form.AddField("token", token);
			form.AddField("verbose", "true");

            var www = new WWW(url, form);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
				onError(www.text);
				yield break;
			}
             
			var signal = UnityEngine.JsonUtility.FromJson<Respond>(www.text); // https://docs.unity3d.com/ScriptReference/JsonUtility.FromJson.html
            onDone(signal);
        }
    }
}
