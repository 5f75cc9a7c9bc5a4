/*
 * Runs a streak of daily gifts: it restores the last claimed day and claim time from saved data,
 * works out today's streak day, offers that gift and pays it out. DataStore calls LoadData or
 * LoadDefaults and then Startup, which compares calendar days since the last claim to advance,
 * keep or reset the streak. When the game starts, GameStart marks the gifts and selects today's
 * gift, using the mCurrentDay that Startup set. It then tells GameManager a gift is available.
 * Claim pays the selected gift by reward type, records the day and time for SaveData, and clears
 * the availability flag.
 */
using Dreams;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyGiftManager : Singleton<DailyGiftManager>, IDataClient
{
    #region Field Definitions

    /// <summary>
    /// One entry per streak day, in day order: index i is day i + 1.
    /// </summary>
    public DailyGift[] Gifts;
    /// <summary>
    /// Set only by GameStart when today's gift is still uncollected; Claim reads it, so a gift must
    /// be selected before Claim runs.
    /// </summary>
    DailyGift mCurrentGift;
    /// <summary>
    /// 1-based streak day for this session, computed by Startup.
    /// </summary>
    int mCurrentDay;
    /// <summary>
    /// Day number of the last claimed gift in the current streak, or 0 when none; saved under
    /// LastDay.
    /// </summary>
    int mCollectedGifts;
    DateTime mLastTimeClaimed;
    #endregion
    private void Start()
    {
        Singleton<GameManager>.Instance.OnGameStarted += GameStart;

    }
    void GameStart()
    {

        for (int i = 0; i < Gifts.Length; i++)
        {
            // Days up to and including mCurrentDay are shown as claimed, and the selection below
            // overrides today's entry. For example, mCurrentDay 3 and mCollectedGifts 2 mark gifts
            // 1 to 3 claimed, then turn gift 3 to Selected.
            if (i + 1 <= mCurrentDay)
            {
                Gifts[i].SetData(GiftState.Claimed, i + 1);
            }
            else
                Gifts[i].SetData(GiftState.Uncailmed, i + 1);
        }
        // When today's gift is already collected, mCurrentDay equals mCollectedGifts and nothing
        // is selected. mCurrentDay is at least 1 here, so the index is valid as long as Gifts
        // holds 15 entries.
        if (mCurrentDay != mCollectedGifts)
        {

            Gifts[mCurrentDay - 1].SetData(GiftState.Selected, mCurrentDay);
            mCurrentGift = Gifts[mCurrentDay - 1];

            Singleton<GameManager>.Instance.DailyGiftAvailable(true);

        }

    }
    /// <summary>
    /// Needs mCurrentGift, which only GameStart sets, and only when today's gift is uncollected.
    /// </summary>
    public void Claim()
    {
        int count = mCurrentGift.Count;
        // Only SuperGold scales with progress: count 3 with a stage reward of 100 grants 300
        // coins. Other currencies and perk charges use the count as is.
        switch (mCurrentGift.Type)
        {
            case RewardType.SuperGold:
                Player.AddCoin(Currency.CoinSack(count * GameManager.CurrentWave.StageReward));
                UIManager.Instance.BigReward.ShowReward(RewardType.SuperGold, count * GameManager.CurrentWave.StageReward);
                break;
            case RewardType.SuperGem:
                Player.AddGem(Currency.GemSack(mCurrentGift.Count));
                UIManager.Instance.BigReward.ShowReward(RewardType.SuperGem, count);
                break;
            case RewardType.Relic:
                Player.AddRelic(Currency.RelicSack(mCurrentGift.Count));
                UIManager.Instance.BigReward.ShowReward(RewardType.Relic, count);
                break;
            case RewardType.PrestigePotion:
                Player.AddPotion(Currency.PotionSack(mCurrentGift.Count));
                UIManager.Instance.BigReward.ShowReward(RewardType.PrestigePotion, count);
                break;
            case RewardType.BigNaderTreasurePerk:
                PerkManager.Perks[(int)PerkType.DoubleTreasureLarge].Charge(count);
                UIManager.Instance.BigReward.ShowReward(RewardType.BigNaderTreasurePerk, count);
                break;
            case RewardType.NaderTreasurePerk:
                PerkManager.Perks[(int)PerkType.DoubleTreasureSmall].Charge(count);
                UIManager.Instance.BigReward.ShowReward(RewardType.NaderTreasurePerk, count);
                break;
            case RewardType.PowerOfHoldingPerk:
                PerkManager.Perks[(int)PerkType.PowerOfHolding].Charge(count);
                UIManager.Instance.BigReward.ShowReward(RewardType.PowerOfHoldingPerk, count);
                break;
            case RewardType.KillThemAllPerk:
                PerkManager.Perks[(int)PerkType.SkipStages].Charge(count);
                UIManager.Instance.BigReward.ShowReward(RewardType.KillThemAllPerk, count);
                break;
            case RewardType.HeroesNeverDiePerk:
                PerkManager.Perks[(int)PerkType.HeroInmunity].Charge(count);
                UIManager.Instance.BigReward.ShowReward(RewardType.HeroesNeverDiePerk, count);
                break;
            // Avatar gifts unlock a random avatar and show no big-reward popup.
            case RewardType.PlayerAvavtar:
                Singleton<AvatarManager>.Instance.UnLockNewAvatar(Singleton<AvatarManager>.Instance.RandomGift());
                break;
            default: break;
        }

        // With mCollectedGifts equal to mCurrentDay, a later session on the same day takes
        // Startup's last branch, and GameStart selects nothing, so the gift is not offered twice.
        mCurrentGift.State = GiftState.Claimed;
        mCollectedGifts = mCurrentDay;
        mLastTimeClaimed = DateTime.Now;
        Singleton<GameManager>.Instance.DailyGiftAvailable(false);

    }
    #region IDataClient Members

    public void LoadDefaults()
    {
        // With nothing collected, Startup takes its first branch and the streak begins at day 1.
        mCollectedGifts = 0;
        mLastTimeClaimed = DateTime.Now;
    }

    public void LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        // Keys must match SaveData's; a missing key or a non-int value throws, and DataStore.Load
        // then calls LoadDefaults for this client instead.
        mCollectedGifts = (int)data["LastDay"];
        mLastTimeClaimed = TimeStamp.FromEpochTime((int)data["LastEpochTime"]);
    }

    public void SaveData(ref Dictionary<string, object> data)
    {
        data["LastDay"] = mCollectedGifts;
        data["LastEpochTime"] = TimeStamp.ToEpochTime(mLastTimeClaimed);
    }

    public void Startup()
    {
        // Counts calendar days and ignores the time of day: a claim at 23:59 and a check at 00:01
        // the next day give 1.
        int daysSinceClaim = (DateTime.Now.Date - mLastTimeClaimed.Date).Days;
        if (daysSinceClaim == 1 || mCollectedGifts == 0)
        {
            // Next day, or nothing collected yet: advance one day, wrapping after day 15.
            // Collected 4 gives day 5, and collected 15 gives day 1.
            mCurrentDay = (mCollectedGifts >= 15) ? 1 : mCollectedGifts + 1;
        }
        else if (daysSinceClaim >= 1)
        {
            mCurrentDay = 1;
            mCollectedGifts = 0;
        }
        else mCurrentDay = mCollectedGifts;
    }

    #endregion
}
