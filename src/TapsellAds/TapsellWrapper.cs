/*
 * Serves video ads through the Tapsell SDK on Android. Initialize reads an API key from a JSON
 * resource, configures the SDK and queues the first request. RequestAd keeps at most one request
 * in flight. Each load callback either stores the returned ad id or calls Retry, which clears
 * state and queues a new request after ten seconds. Present shows the stored ad and remembers the
 * Ad object. The reward listener then resolves that Ad, clears it and requests a fresh ad. Off
 * Android, Has always returns false.
 */
using Dreams;
using Newtonsoft.Json;
using System.Collections;
using UnityEngine;

namespace TapsellAds
{
    public class TapsellWrapper : AdvertisementPlugin
    {
        private class TapsellData
        {
            public string APIKey = string.Empty;
        }

        /// <summary>
        /// True from the moment a request starts until a load callback ends it, so queued
        /// duplicates exit at the guard in RequestAd.
        /// </summary>
        private bool mRequesting;
        /// <summary>
        /// A non-null id means a loaded ad can be shown; Has relies on it alone for every AdType.
        /// </summary>
        private string mAdId;
        /// <summary>
        /// Set by Present and resolved and cleared by OnAdRewarded; while non-null, further Present
        /// calls resolve as Processing.
        /// </summary>
        private Ad mCurrentActiveAd;

        protected override IEnumerator Initialize()
        {
            if (!IsOnAndroid) yield break;

            string json = Resources.Load<TextAsset>("Dreams/Tapsell").text;

            TapsellData assetData = JsonConvert.DeserializeObject<TapsellData>(json);

            Tapsell.initialize(assetData.APIKey);
            Tapsell.setDebugMode(true);
            Tapsell.setAutoHandlePermissions(true);
            Tapsell.setRewardListener(OnAdRewarded);
            Log.d("[Tapsell] Initialization done");
            yield return new WaitForSeconds(1);
            QueueAdRequest(1);
        }

        void QueueAdRequest(int delay) {  StartCoroutine(RequestAd(delay));  }
        void Retry()
        {
            // mRequesting must be cleared here, or the queued RequestAd would stop at its own
            // guard and no new ad would ever load.
            mRequesting = false;
            mAdId = null;
            QueueAdRequest(10);
        }

        IEnumerator RequestAd(int delay)
        {
            // Checked before the delay, so a request is skipped when one is pending or an ad id is
            // already held.
            if (mRequesting || Has(AdType.Video)) yield break;
            mRequesting = true;
            yield return new WaitForSecondsRealtime(delay);
            Tapsell.requestAd("YOUR_TAPSELL_ZONE_ID", false,
                  OnAdAvailable,
                  OnNoAdAvailable,
                  OnAdError,
                  OnAdNoNetwork,
                  OnAdExpiring);
            Log.d("[Tapsell] Ad requested");
        }

        void OnAdAvailable(TapsellResult result) {
            Log.d("[Tapsell] Ad available: " + result.adId);
            mAdId = result.adId;
            mRequesting = false;
        }
        void OnNoAdAvailable(string zoneId) {
            Log.d("[Tapsell] No ad available");
            Retry();
        }
        void OnAdError(TapsellError error)
        {
            Log.d("[Tapsell] Ad Error: " + error.error);
            Retry();
        }
        void OnAdNoNetwork(string zoneId) {
            Log.d("[Tapsell] No network");
            Retry();
        }
        void OnAdExpiring(TapsellResult result) {
            Log.d("[Tapsell] Ad Expiring: " + result.adId);
            mAdId = null;
            Retry();
        }

        void OnAdRewarded(TapsellAdFinishedResult result)
        {
            Log.df("[Tapsell] Ad reward event: Completed: {0}, Rewarded: {1}", result.completed, result.rewarded);

            // Only a show that both completed and rewarded counts as Shown; any other outcome
            // resolves as Failed.
            if (result.completed && result.rewarded)
                mCurrentActiveAd.Resolve(AdState.Shown);
            else
                mCurrentActiveAd.Resolve(AdState.Failed);

            mCurrentActiveAd = null;
            Retry();
        }

        public override bool Has(AdType adType)
        {
            if (IsOnAndroid)
                return mAdId != null;
            return false;
        }

        public override void Present(Ad ad)
        {
            // Checks run in order: a show already in progress, then ad availability, then the
            // actual show.
            if (mCurrentActiveAd != null)
                ad.Resolve(AdState.Processing);
            else if (!Has(ad.Type))
                ad.Resolve(AdState.NotAvailable);
            else
            {
                TapsellShowOptions showOptions = new TapsellShowOptions();
                showOptions.backDisabled = true;
                showOptions.immersiveMode = true;
                showOptions.rotationMode = TapsellShowOptions.ROTATION_UNLOCKED;
                showOptions.showDialog = true;
                ad.SetID(mAdId);
                mCurrentActiveAd = ad;
                Tapsell.showAd(mAdId, showOptions);
            }
        }
    }
}
