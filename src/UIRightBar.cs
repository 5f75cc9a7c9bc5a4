/*
 * Right-side HUD bar. It subscribes to tournament updates and to GameManager's offline-earnings
 * and daily-gift events to show or hide its icons, and its buttons open the matching windows.
 * Offline money is kept in a field until the player collects it. The offer icon runs a one-second
 * countdown coroutine and hides itself ten ticks after reaching zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dreams;

public class UIRightBar : MonoBehaviour
{
    public GameObject TournomentIcone;
    public GameObject OffLineGoldIcone;
    public Transform CollectTransform;

    public GameObject AvailableTournoment, InProgress, Offer, DailyGift, Event;

    public Text OfferTimer, TounomentState;
    /// <summary>
    /// Holds the last amount reported by OnEarnMoney; a new report replaces it rather than adding
    /// to it.
    /// </summary>
    private double mCollectReward;
    void Start()
    {
        Tournaments.OnUpdate += TournamentsUpdated;
        Singleton<GameManager>.Instance.OnEarnMoney += Instance_OnEarnMoney;
        Singleton<GameManager>.Instance.OnDailyGiftAvailable += OnDailyGiftAvailable;
    }

    void OnDailyGiftAvailable(bool available)
    {
        DailyGift.SetActive(available);
    }
    public void TournamentsUpdated()
    {
        // The tournament icon shows in any of three states. The two sub-icons split these into
        // upcoming, and running or waiting for a claim.
        TournomentIcone.SetActive(Tournaments.ClaimAvailable || Tournaments.Next != null || Tournaments.Current != null);
        AvailableTournoment.SetActive(Tournaments.Next != null);
        InProgress.SetActive(Tournaments.ClaimAvailable || Tournaments.Current != null);
        // A pending claim takes precedence over the running state when choosing the label.
        if (Tournaments.ClaimAvailable)
        {
            TounomentState.text = "تمام شد";
            TounomentState.color = Color.red;
        }

        else
        {
            TounomentState.text = "نبرد";
            TounomentState.color = Color.green;
        }
    }

    private void Instance_OnEarnMoney(double reward)
    {
        mCollectReward = reward;
        OffLineGoldIcone.SetActive(true);
    }
    public void GetOfflineMoney()
    {
        // The amount goes in as a coin sack for the animated add at CollectTransform, while the
        // popup shows the raw number formatted by Number.ToString.
        Player.AddCoin(Currency.CoinSack(mCollectReward), CollectTransform, true);
        UIManager.ShowReward(RewardType.SuperGold, -1, Number.ToString(mCollectReward));
        OffLineGoldIcone.SetActive(false);
    }
    public void OpenTournomentWindow()
    {

        // Uses the same priority as the icons: a claim or running tournament opens the leaderboard
        // ahead of an upcoming tournament window.
        if (Tournaments.ClaimAvailable || Tournaments.Current != null) {
            Singleton<UIManager>.Instance.UiLeaderBoardWindow.OpenWindow();
        }
        else if (Tournaments.Next != null) {
            Singleton<UIManager>.Instance.UiTornomentWindow.OpenWindow();
        }
    }

    public void ShowOffer(float time)
    {
        OfferTimer.text = MathHelper.GetTimeString(time);
        Offer.SetActive(true);
        StartCoroutine(StartTimer(time));
    }
    public void OpenEventWindow()
    {
        // A non-empty event code sends the player to the gift window instead of the event window.
        if (Singleton<SpecialEventManager>.Instance.Code != string.Empty)
        {
            Singleton<UIManager>.Instance.EventGiftWindow.OpenWindow();
        }

        else
        {
            Singleton<UIManager>.Instance.EventWindow.OpenWindow();
        }

    }

    public void OpenOfferWindow()
    {
        Singleton<UIManager>.Instance.OfferWindow.OpenWindow();
    }

    public void OpendailyGiftWindow()
    {
        Singleton<UIManager>.Instance.DailyGift.OpenWindow();
    }
    /// <summary>
    /// Counts down one per second, then shows a fixed label for ten more ticks before hiding the
    /// offer. For example, a time of 3 shows 2, 1 and 0, then the label while time falls from -1 to
    /// -10, for 13 one-second waits in all.
    /// </summary>
    IEnumerator StartTimer(float time)
    {

        while (time > 0)
        {
            time -= 1;
            OfferTimer.text = MathHelper.GetTimeStringWithoutTicks(time);
            yield return new WaitForSeconds(1);
        }

        while(time > -10)
        {
            time -= 1;
            OfferTimer.text = "ﺲﻧﺎﺷ ﻦﻳﺮﺧﺁ ";
            yield return new WaitForSeconds(1);
        }
        DisableOffer();
    }

    public void DisableOffer()
    {
        Offer.SetActive(false);
    }
}
