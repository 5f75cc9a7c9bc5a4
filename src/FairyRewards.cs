/*
 * Turns a reward type into its effect: a coin sack scaled from the current stage reward, a gem, or
 * one of the abilities forced for AbilityDuration seconds. Three types instead open a video
 * window. Only when the video is seen is the reward granted, the ad reported to the server and an
 * accepted count raised; closing the window raises a discarded count. These six counts, kept per
 * type, are saved and loaded through IDataClient.
 */
using Dreams;
using static Dreams.Network;

using System;
using System.Collections.Generic;

using UnityEngine;

public class FairyRewards : MonoBehaviour, IDataClient
{
    public Transform RewardPosition;

    public Ability Kamandaran;
    public Ability GhoreshGhoolAsa;
    public Ability NooreIzadi;
    public Ability TireGeran;
    public Ability Ganjegharoon;
    public float AbilityDuration;

    /// <summary>
    /// Holds the current wave's stage reward and is refreshed on each wave change; until the first
    /// change it is 0 coins, so gold rewards give 0.
    /// </summary>
    private Currency mStageCoin = Currency.CoinSack(0);

    /// <summary>
    /// Only SuperGold, GanjeGharoon and SuperGem get keys, set by LoadDefaults or LoadData; the ++
    /// in the video callbacks needs that key to exist first.
    /// </summary>
    private Dictionary<RewardType, int> mAcceptedRewardsCount = new Dictionary<RewardType, int>();
    private Dictionary<RewardType, int> mDiscardedRewardsCount = new Dictionary<RewardType, int>();

    private void Awake()
    {
        GameManager.Instance.OnWaveChanged += Instance_OnWaveChanged;
    }

    private void Instance_OnWaveChanged(Wave prevWave, Wave newWave)
    {
        mStageCoin.Coins = GameManager.CurrentWave.StageReward;
    }

    private void OpenVideoWindow(RewardType rewardType, string name, Action<Ad> videoSeenAction, Action videoDiscardedAction)
    {
        UIManager.Instance.VideoWindow.OpenVideoWindow(rewardType, name, videoSeenAction, videoDiscardedAction);
    }

    public void Reward(RewardType rewardType)
    {
        Currency reward;
        switch (rewardType)
        {
            case RewardType.NormalGold:
                // Example: a stage reward of 20 gives 60 coins here and 2000 for SuperGold.
                reward = Currency.CoinSack(mStageCoin.Coins * 3);
                Player.AddCoin(reward, RewardPosition, true);
                // Currency rewards pass -1 as duration, where abilities pass AbilityDuration.
                UIManager.ShowReward(rewardType, -1, reward.ToString());
                break;
            case RewardType.Kamandaran:
                Kamandaran.ForceExecute(AbilityDuration);
                UIManager.ShowReward(rewardType, AbilityDuration, Kamandaran.Name);
                break;
            case RewardType.GhoreshGhoolAsa:
                GhoreshGhoolAsa.ForceExecute(AbilityDuration);
                UIManager.ShowReward(rewardType, AbilityDuration, GhoreshGhoolAsa.Name);
                break;
            case RewardType.NoorIzadi:
                NooreIzadi.ForceExecute(AbilityDuration);
                UIManager.ShowReward(rewardType, AbilityDuration, NooreIzadi.Name);
                break;
            case RewardType.TireGeran:
                TireGeran.ForceExecute(AbilityDuration);
                UIManager.ShowReward(rewardType, AbilityDuration, TireGeran.Name);
                break;
            case RewardType.NormalGem:
                reward = Currency.GemSack(1);
                Player.AddGem(reward, RewardPosition);
                UIManager.ShowReward(rewardType, -1, reward.ToString());
                break;
            case RewardType.SuperGold:
                // The amount is fixed before the window opens and captured by the callback, so the
                // grant matches the shown amount even if the wave changes while the window is
                // open.
                reward = Currency.CoinSack(mStageCoin.Coins * 100);
                OpenVideoWindow(rewardType, reward.ToString(),
                (ad =>
                {
                    Player.AddCoin(reward, null, true);
                    UIManager.ShowReward(rewardType, -1, Number.ToString(reward.Coins));

                    // Counted only after the video is seen; closing the window counts under
                    // discarded instead.
                    mAcceptedRewardsCount[rewardType]++;

                    RecordAd(ad);
                }),
                (() =>
                {
                    mDiscardedRewardsCount[rewardType]++;
                }));
                break;
            case RewardType.GanjeGharoon:
                // Unlike the other abilities, this one is granted only after a video.
                OpenVideoWindow(rewardType, Ganjegharoon.Name,
                (ad =>
                {
                    Ganjegharoon.ForceExecute(AbilityDuration);
                    UIManager.ShowReward(rewardType, AbilityDuration, Ganjegharoon.Name);

                    mAcceptedRewardsCount[rewardType]++;

                    RecordAd(ad);
                }),
                (() =>
                {
                    mDiscardedRewardsCount[rewardType]++;
                }));
                break;
            case RewardType.SuperGem:
                // Integer roll of 6 to 9 gems, made before the window opens so the shown amount is
                // the granted one.
                reward = Currency.GemSack(UnityEngine.Random.Range(6, 10));
                OpenVideoWindow(rewardType, reward.ToString(),
                (ad =>
                {
                    Player.AddGem(reward, null);
                    UIManager.ShowReward(rewardType, -1, reward.ToString());

                    mAcceptedRewardsCount[rewardType]++;

                    RecordAd(ad);
                }),
                (() =>
                {
                    mDiscardedRewardsCount[rewardType]++;
                }));
                break;
            // Any other type, such as None, grants nothing.
            default:
                break;
        }
    }

    public static void RecordAd(Ad ad)
    {
        // Sends the ad's ID as a string with no callback, so the reply is not handled here.
        Net.Post(GameServices.RecordAd, ad.ID.ToString(), (Callback)null);
    }

    #region IDataClient

    void IDataClient.LoadDefaults()
    {
        // Zeroes all six counters so the increments and SaveData find their keys.
        mAcceptedRewardsCount[RewardType.SuperGold] = 0;
        mAcceptedRewardsCount[RewardType.GanjeGharoon] = 0;
        mAcceptedRewardsCount[RewardType.SuperGem] = 0;

        mDiscardedRewardsCount[RewardType.SuperGold] = 0;
        mDiscardedRewardsCount[RewardType.GanjeGharoon] = 0;
        mDiscardedRewardsCount[RewardType.SuperGem] = 0;
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        // The three given counts are read without a check, so saved data must hold these keys; the
        // discarded counts fall back to 0 when absent.
        mAcceptedRewardsCount[RewardType.SuperGold] = (int)data["SuperGoldGiven"];
        mAcceptedRewardsCount[RewardType.GanjeGharoon] = (int)data["GanjGharoonGiven"];
        mAcceptedRewardsCount[RewardType.SuperGem] = (int)data["FiveGemGiven"];

        mDiscardedRewardsCount[RewardType.SuperGold] = data.ContainsKey("SuperGoldDiscarded") ? (int)data["SuperGoldDiscarded"] : 0;
        mDiscardedRewardsCount[RewardType.GanjeGharoon] = data.ContainsKey("GanjGharoonDiscarded") ? (int)data["GanjGharoonDiscarded"] : 0;
        mDiscardedRewardsCount[RewardType.SuperGem] = data.ContainsKey("FiveGemDiscarded") ? (int)data["FiveGemDiscarded"] : 0;
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        // Writes all six counts under the same keys LoadData reads.
        data["SuperGoldGiven"] = mAcceptedRewardsCount[RewardType.SuperGold];
        data["GanjGharoonGiven"] = mAcceptedRewardsCount[RewardType.GanjeGharoon];
        data["FiveGemGiven"] = mAcceptedRewardsCount[RewardType.SuperGem];

        data["SuperGoldDiscarded"] = mDiscardedRewardsCount[RewardType.SuperGold];
        data["GanjGharoonDiscarded"] = mDiscardedRewardsCount[RewardType.GanjeGharoon];
        data["FiveGemDiscarded"] = mDiscardedRewardsCount[RewardType.SuperGem];
    }

    void IDataClient.Startup()
    {
    }

    #endregion IDataClient
}
