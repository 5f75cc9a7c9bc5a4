using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tournament on offer, or the one joined: its title, kind and time left. It registers the
/// player, and, once the joined tournament is over, claims its reward by the player's rank.
/// </summary>
public class UITounomentWindow : UIWindow
{
    public Text Title;
    public Text Mode;
    public Text Duration;
    public Text RemainingTime;
    public GameObject RegisterButton;
    public GameObject ClaimButton;

    private Tournament mTournament;

    void OnEnable()
    {
        mTournament = Tournaments.Current ?? Tournaments.Next;
        RegisterButton.SetActive(Tournaments.Current == null && Tournaments.Next != null);
        ClaimButton.SetActive(Tournaments.ClaimAvailable);
        if (mTournament == null)
            return;
        Title.text = mTournament.Title;
        Mode.text = mTournament.Mode == TournamentMode.StageLevel ? "بیشترین مرحله" : "مجموع سطح قهرمانان";
        Duration.text = MathHelper.GetTimeStringWithoutTicks(mTournament.Duration);
        InvokeRepeating("UpdateRemainingTime", 0, 1);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateRemainingTime");
    }

    public void Register()
    {
        CloseWindow();
        Tournaments.BeginRegistrationProcess();
    }

    /// <summary>
    /// Takes the rank from fresh standings, so the reward matches the final result.
    /// </summary>
    public void Claim()
    {
        if (!Tournaments.ClaimAvailable)
            return;

        UITournomentLeaderBoard leaderBoard = Singleton<UIManager>.Instance.UiLeaderBoardWindow;
        leaderBoard.LoadStandings(() =>
        {
            // A second press may have claimed while the standings were on their way.
            if (!Tournaments.ClaimAvailable)
                return;
            Tournaments.ClaimReward(leaderBoard.MyRank);
            leaderBoard.CloseWindow();
            CloseWindow();
        });
    }

    void UpdateRemainingTime()
    {
        // Before joining, the countdown runs to the registration deadline; afterwards to the end.
        float seconds = Tournaments.Current != null ? Tournaments.RemainingTime : (float)(mTournament.Deadline - DateTime.UtcNow).TotalSeconds;
        RemainingTime.text = MathHelper.GetTimeStringWithoutTicks(seconds);
    }
}
