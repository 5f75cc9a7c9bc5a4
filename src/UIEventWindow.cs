/*
 * Drives the special event window from SpecialEventManager. While the window is enabled, it polls
 * the event state once a second to set the buttons, score, remaining time and status text, and it
 * passes join, share and claim presses to the manager. Rankings arrive asynchronously through
 * SpecialEventManager.GetRankings. They fill a reusable set of leaderboard lines and the player's
 * own line, or an error message appears in Message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The special event: join it, see what each activity scores, share for points, see the rankings
/// and, once it is over, claim the prize of the player's rank.
/// </summary>
public class UIEventWindow : UIWindow
{
    public Text StateText;
    public Text ScoreText;
    public Text RemainingTime;
    public Text Message;
    public GameObject JoinButton;
    public GameObject ShareButton;
    public GameObject ClaimButton;
    public Transform ActivityRows;
    public GameObject ActivityLinePrefab;
    public Transform Rows;
    public GameObject LinePrefab;
    public UILeaderBoardLine PlayerLine;

    /// <summary>
    /// Lines are added as needed and are hidden, not destroyed, when a later fetch returns fewer
    /// entries.
    /// </summary>
    private List<UILeaderBoardLine> mLines = new List<UILeaderBoardLine>();

    void Start()
    {
        // Runs in Start rather than OnEnable, so reopening the window does not add a second set of
        // activity lines.
        foreach (EventScoreForActvity activity in Enums.ValuesOf<EventScoreForActvity>())
            Instantiate(ActivityLinePrefab, ActivityRows, false).GetComponent<UIActivityScoreLine>().SetData(activity);
    }

    void OnEnable()
    {
        Message.text = string.Empty;
        PlayerLine.gameObject.SetActive(false);
        // Calls Refresh by name at once and then every second; OnDisable cancels it, so a closed
        // window stops polling.
        InvokeRepeating("Refresh", 0, 1);
    }

    void OnDisable()
    {
        CancelInvoke("Refresh");
    }

    public void Join()
    {
        Singleton<SpecialEventManager>.Instance.Join();
    }

    public void Share()
    {
        Singleton<SpecialEventManager>.Instance.Share();
        // Refreshes at once, so the buttons and score show the share without waiting up to a
        // second for the next poll.
        Refresh();
    }

    public void Rankings()
    {
        Message.text = "در حال دریافت رتبه ها";
        // Both callbacks overwrite this same Message text: ShowRankings clears it, and ShowError
        // replaces it.
        SpecialEventManager.GetRankings(ShowRankings, ShowError);
    }

    /// <summary>
    /// The prize goes by the rank, so the rankings are fetched first.
    /// </summary>
    public void Claim()
    {
        SpecialEventManager.GetRankings((entries, myRank, myScore) =>
        {
            ShowRankings(entries, myRank, myScore);
            // A second press may have claimed while the rankings were on their way.
            if (Singleton<SpecialEventManager>.Instance.StateOfEvent != EventState.FinishedNotClaimed)
                return;
            Singleton<SpecialEventManager>.Instance.Claim();
            Refresh();
        }, ShowError);
    }

    void ShowRankings(List<StandingData> entries, int myRank, int myScore)
    {
        Message.text = string.Empty;
        // The fetched rank is written into the manager first, so in Claim the rank is already set
        // when SpecialEventManager.Claim runs.
        Singleton<SpecialEventManager>.Instance.MyRank = myRank;
        for (int i = entries.Count; i < mLines.Count; i++)
            mLines[i].gameObject.SetActive(false);
        for (int i = 0; i < entries.Count; i++)
        {
            // Lines are filled in index order, so a missing line can only be the next one, and
            // exactly one is added.
            if (i == mLines.Count)
                mLines.Add(Instantiate(LinePrefab, Rows, false).GetComponent<UILeaderBoardLine>());
            mLines[i].gameObject.SetActive(true);
            mLines[i].SetDataForLeaderBoard(entries[i], "امتیاز ");
        }
        PlayerLine.gameObject.SetActive(true);
        PlayerLine.SetPlayerData(myRank, myScore, "امتیاز ");
    }

    void ShowError(LeaderBoard.Errors error)
    {
        // Any error other than NoInternet gets the try-again-later text.
        Message.text = error == LeaderBoard.Errors.NoInternet
            ? "برای دیدن رتبه ها باید به اینترنت متصل باشید"
            : "لطفا چند دقیقه دیگر دوباره تلاش کنید.";
    }

    void Refresh()
    {
        SpecialEventManager manager = Singleton<SpecialEventManager>.Instance;
        EventState state = manager.StateOfEvent;
        JoinButton.SetActive(state == EventState.ReadyToSubmit);
        ShareButton.SetActive(state == EventState.Registered);
        ClaimButton.SetActive(state == EventState.FinishedNotClaimed);
        ScoreText.text = manager.EventScore.ToString();
        // The countdown shows only in the three states before the event ends; other states clear
        // it.
        RemainingTime.text = state == EventState.Pending || state == EventState.ReadyToSubmit || state == EventState.Registered
            ? MathHelper.GetTimeStringWithoutTicks(manager.RemainingTime)
            : string.Empty;
        switch (state)
        {
            case EventState.Pending: StateText.text = "رویداد به زودی آغاز می شود"; break;
            case EventState.ReadyToSubmit: StateText.text = "در رویداد شرکت کنید"; break;
            case EventState.Registered: StateText.text = "رویداد در جریان است"; break;
            case EventState.FinishedNotClaimed: StateText.text = "رویداد تمام شد، جایزه خود را بگیرید"; break;
            // Covers every other state, including a finished event whose prize has already been
            // claimed.
            default: StateText.text = "رویدادی در جریان نیست"; break;
        }
    }
}
