// Stand-in for the Tapsell ads SDK: it always has an ad, and showing an ad reports it watched to the
// end and rewarded through the reward listener. Only the members that TapsellWrapper calls.
using System;

public class TapsellResult
{
    public string adId;
}

public class TapsellError
{
    public string error;
}

public class TapsellAdFinishedResult
{
    public bool completed;
    public bool rewarded;
}

public class TapsellShowOptions
{
    public const int ROTATION_UNLOCKED = 0;

    public bool backDisabled;
    public bool immersiveMode;
    public int rotationMode;
    public bool showDialog;
}

public static class Tapsell
{
    private static Action<TapsellAdFinishedResult> mRewardListener;
    private static int mLastAdId;

    public static void initialize(string key)
    {
    }

    public static void setDebugMode(bool debug)
    {
    }

    public static void setAutoHandlePermissions(bool autoHandle)
    {
    }

    public static void setRewardListener(Action<TapsellAdFinishedResult> listener)
    {
        mRewardListener = listener;
    }

    /// <summary>
    /// An ad is always available: onAdAvailable is answered at once with a new ad id.
    /// </summary>
    public static void requestAd(string zoneId, bool cached, Action<TapsellResult> onAdAvailable,
        Action<string> onNoAdAvailable, Action<TapsellError> onError, Action<string> onNoNetwork,
        Action<TapsellResult> onExpiring)
    {
        mLastAdId++;
        onAdAvailable(new TapsellResult { adId = "ad-" + mLastAdId });
    }

    /// <summary>
    /// The ad counts as watched to the end: the reward listener hears completed and rewarded.
    /// </summary>
    public static void showAd(string adId, TapsellShowOptions options)
    {
        if (mRewardListener != null)
            mRewardListener(new TapsellAdFinishedResult { completed = true, rewarded = true });
    }
}
