/*
 * Routes in-app purchases between the game server and the store. Buy first registers a purchase
 * attempt with the server, stores the returned handle and then starts the store purchase.
 * OnPurchase, subscribed by Setup, posts the store result and token back under that handle and
 * grants the item through the action registered for its store name. In the editor both server
 * round trips are skipped. Setup and Register have to run before a purchase so the event handler
 * and the actions are in place.
 */
using System.Collections.Generic;
using System.Net;
using UnityEngine;

public static class UIPurchaseAction
{
    /// <summary>
    /// Maps each store item name to the action that grants it; registering the same name again
    /// replaces the earlier action.
    /// </summary>
    static Dictionary<string, IStorePurchaseAction> mActions = new Dictionary<string, IStorePurchaseAction>();

    /// <summary>
    /// These fields hold just one loading id and one purchase handle, so they describe a single
    /// purchase in progress at a time.
    /// </summary>
    static int mLoadingIndex = 0;
    static int mActivePurchaseHandle = 0;
    
    public static void Setup()
    {
        Dreams.Store.OnPurchase += OnPurchase;
    }
    public static void Register(string item, IStorePurchaseAction action)
    {
        mActions[item] = action;
    }

    public static void Buy(string storeName)
    {
        if (Application.isEditor)
        {
            Dreams.Store.InitiatePurchase(storeName);
            return;
        }

        mLoadingIndex = Loading.Start("در حال اتصال به بازار");
        Dictionary<string, object> body = new Dictionary<string, object>();
        body["player-id"] = Player.ID;
        body["market"] = Markets.CafeBazaar.GetBackendIndex();
        body["item-id"] = storeName;
        Net.Post(GameServices.PurchaseAttempt, body.ToJson(), (Dreams.Response response) =>
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The decoded reply must be an integer handle; int.Parse throws on anything else.
                mActivePurchaseHandle = int.Parse(Net.GetDecodedResponse(response));
                Dreams.Store.InitiatePurchase(storeName);
            }
            else
            {
                Loading.Stop(mLoadingIndex);
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    Dialog.Show(DialogType.Dialog, "لطفا گوشی خود را به اینترنت متصل نمایید و بازی را دوباره اجرا نمایید.");
                }
                else if (response.StatusCode == (HttpStatusCode)0)
                {
                    Dialog.Show(DialogType.Dialog, "لطفا گوشی خود را به اینترنت متصل کنید.");
                }
            }
        });

    }

    public static void OnPurchase(Dreams.Purchase purchaseInfo)
    {
        if (Application.isEditor)
        {
            // In the editor the registered action is given right away, whatever the purchase
            // result.
            mActions[purchaseInfo.StoreName].Give();
            return;
        }

        Dictionary<string, object> body = new Dictionary<string, object>();
        body["purchase-id"] = mActivePurchaseHandle;
        body["state"] = purchaseInfo.Result.GetBackendIndex();
        body["token"] = purchaseInfo.Token;
        body["message"] = purchaseInfo.Message;
        /// A timeout of 1 second is enough to just make sure the message was sent without waiting for the server to reply
        Net.Post(GameServices.PurchaseResolution, body.ToJson(), 1000, (Dreams.Response response) =>
        {
            if (response.StatusCode != HttpStatusCode.OK)
            {
                Log.e($"[UIIAPCard] Failure in posting purchase result: {purchaseInfo}");
            }
        });

        // Only a completed purchase with a registered action grants anything. The grant does not
        // wait for the server's reply to the resolution post.
        if (purchaseInfo.Result == Dreams.PurchaseResult.Done && mActions.ContainsKey(purchaseInfo.StoreName))
        {
            mActions[purchaseInfo.StoreName].Give();
        }

        // Stops the loading indicator that Buy started.
        Loading.Stop(mLoadingIndex);
    }

}
