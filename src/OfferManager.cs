/*
 * Picks a special offer from a list set in the inspector and shows it when a game starts. The
 * chosen index, its start time and the last claim time live in PlayerPrefs as epoch seconds, so
 * they survive restarts. OnGameStart picks again on a later day of the year, or when nothing has
 * been picked yet. It then shows the offer only while it is younger than ExpiryTime and has not
 * been claimed today. CurrentOfferExpiry reads the instance set in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class PerkReward
{
    public Perks Perk;
    public int Count;
}

[Serializable]
public class Offer
{
    public string IAPTitle;

    public int OfferPrize;
    public int RealPrize;

    public int GemPrize;
    public Sprite GemImage;

    public PerkReward[] PerkRewards;

    public EventScoreForActvity EvenScoreType;
}

public class OfferManager : MonoBehaviour
{
    public Offer[] Offers;
    /// <summary>
    /// Lifetime of one offer in seconds, 10800 by default.
    /// </summary>
    public float ExpiryTime = 3 * 60 * 60; // 3 hours in second

    const string KEY_LAST = "LastOfferIndex";
    const string KEY_TIMER = "LastOfferTimer";
    const string KEY_CLAIM = "LastOfferClaimTimer";

    static OfferManager mInstance;
    static Offer mCurrentOffer;

    public static Offer CurrentOffer { get { return mCurrentOffer; } }
    public static float CurrentOfferExpiry
    {
        // Seconds left. With the default 10800 and an offer started one hour ago, this gives 10800
        // − 3600 = 7200. The value goes negative once the offer has expired.
        get { return mInstance.ExpiryTime - (float)(DateTime.Now - LastOfferStartTime).TotalSeconds; }
    }
    static int LastOfferIndex
    {
        get
        {
            // -1 means no offer has been chosen yet.
            return PlayerPrefs.GetInt(KEY_LAST, -1);
        }
        set
        {
            PlayerPrefs.SetInt(KEY_LAST, value);
        }
    }

    static DateTime LastOfferStartTime
    {
        get
        {
            return TimeStamp.FromEpochTime(PlayerPrefs.GetInt(KEY_TIMER, 0));
        }
        set
        {
            PlayerPrefs.SetInt(KEY_TIMER, TimeStamp.ToEpochTime(value));
        }
    }
    static DateTime LastOfferClaimTime
    {
        get
        {
            return TimeStamp.FromEpochTime(PlayerPrefs.GetInt(KEY_CLAIM, 0));
        }
        set
        {
            PlayerPrefs.SetInt(KEY_CLAIM, TimeStamp.ToEpochTime(value));
        }
    }

    void Start()
    {
        mInstance = this;

        Singleton<GameManager>.Instance.OnGameStarted += OnGameStart;
    }
    void OnGameStart()
    {
        // Nothing is offered until the launch statistic reaches 3.
        if (Statistic.GetValueInt(StatisticType.AppLunched) < 3)
            return;

        var now = DateTime.Now;

        // Only the day of the year is compared, so a new pick follows a change of calendar day,
        // not 24 hours since the start.
        if (now.DayOfYear > LastOfferStartTime.DayOfYear ||
            LastOfferIndex == -1)
            SelectNextOffer();

        // Example with the default expiry: an offer picked at 09:00 and not claimed today shows at
        // 11:00, because 7200 seconds is under 10800. At 12:30 it does not show, because 12600
        // seconds is over the limit.
        mCurrentOffer =
            (now.DayOfYear != LastOfferClaimTime.DayOfYear &&
            (now - LastOfferStartTime).TotalSeconds < ExpiryTime) ?
            Offers[LastOfferIndex] : null;

        if (mCurrentOffer != null)
        {
            Singleton<UIManager>.Instance.OpenOfferWindowAndSetOffer(mCurrentOffer);
            Singleton<UIManager>.Instance.RightBar.ShowOffer(CurrentOfferExpiry);
        }
    }

    void SelectNextOffer()
    {
        int randomIndex;
        do
        {
            randomIndex = UnityEngine.Random.Range(0, Offers.Length);
        } while (randomIndex == LastOfferIndex && Offers.Length > 1);
        LastOfferIndex = randomIndex;
        LastOfferStartTime = DateTime.Now;
    }

    public static void Claim()
    {
        // Only the claim day is stored. Because OnGameStart compares days of the year, this hides
        // the offer for the rest of that day.
        LastOfferClaimTime = DateTime.Now;
        Singleton<UIManager>.Instance.RightBar.DisableOffer();
    }
}
