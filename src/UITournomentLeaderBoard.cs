using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dreams;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Standings of the tournament the player joined, beside its prize table. The player's rank here
/// is the one the tournament's reward is claimed with.
/// </summary>
public class UITournomentLeaderBoard : UIWindow
{
    public Text Title;
    public Text RemainingTime;
    public Text Message;
    public Transform Rows;
    public GameObject LinePrefab;
    public Transform Prizes;
    public GameObject PrizePrefab;
    public GameObject ClaimButton;

    const int PRELOADED_ROWS = 100;

    private List<UILeaderBoardLine> mLines = new List<UILeaderBoardLine>();
    private List<UIRankPrize> mPrizes = new List<UIRankPrize>();
    private int mMyRank;

    /// <summary>
    /// 0 until the standings have come, or when the player is not in them.
    /// </summary>
    public int MyRank { get { return mMyRank; } }

    /// <summary>
    /// Makes the rows ahead, one a frame, so that opening the window does not stall.
    /// </summary>
    public IEnumerator PreloadRows()
    {
        while (mLines.Count < PRELOADED_ROWS)
        {
            GetLine(mLines.Count).gameObject.SetActive(false);
            yield return null;
        }
    }

    void OnEnable()
    {
        Title.text = Tournaments.Current.Title;
        ClaimButton.SetActive(Tournaments.ClaimAvailable);
        InvokeRepeating("UpdateRemainingTime", 0, 1);
        LoadStandings(null);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateRemainingTime");
    }

    /// <summary>
    /// Asks the server for the standings, shows them and keeps the player's rank; done runs only
    /// after they have come.
    /// </summary>
    public void LoadStandings(Action done)
    {
        // Kept, since a claim may end the tournament before its standings come.
        Tournament tournament = Tournaments.Current;
        var data = new Dictionary<string, object>();
        data["player_id"] = Player.ID;
        data["tournament_id"] = tournament.ID;
        Message.text = "در حال دریافت رتبه ها";
        Net.Post(GameServices.TournamentStandings, JSON.ToJson(data), (Response response) =>
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                ShowStandings(JsonConvert.DeserializeObject<List<StandingData>>(response.GetDecodedResponse()), tournament);
                if (done != null)
                    done();
            }
            else if (response.StatusCode == 0)
            {
                Message.text = "برای دیدن رتبه ها باید به اینترنت متصل باشید";
            }
            else
            {
                Message.text = "لطفا چند دقیقه دیگر دوباره تلاش کنید.";
            }
        });
    }

    void ShowStandings(List<StandingData> standings, Tournament tournament)
    {
        Message.text = string.Empty;
        string statType = tournament.Mode == TournamentMode.StageLevel ? "مرحله " : "سطح ";
        for (int i = standings.Count; i < mLines.Count; i++)
            mLines[i].gameObject.SetActive(false);
        for (int i = 0; i < standings.Count; i++)
        {
            UILeaderBoardLine line = GetLine(i);
            line.gameObject.SetActive(true);
            line.SetDataForLeaderBoard(standings[i], statType);
        }

        StandingData mine = standings.FirstOrDefault(s => s.id == Player.ID);
        mMyRank = mine != null ? mine.rank : 0;

        // The prize rows are made once; the player's prize is marked once the rank is known.
        TournomentRank[] rewards = Singleton<TournomentData>.Instance.RankReward;
        for (int i = mPrizes.Count; i < rewards.Length; i++)
        {
            UIRankPrize prize = Instantiate(PrizePrefab, Prizes, false).GetComponent<UIRankPrize>();
            prize.SetData(rewards[i]);
            mPrizes.Add(prize);
        }
        for (int i = 0; i < mPrizes.Count; i++)
            mPrizes[i].SetMyLocation(mMyRank > 0 && i == TournomentData.GetPrizeIndex(mMyRank));
    }

    UILeaderBoardLine GetLine(int index)
    {
        while (mLines.Count <= index)
            mLines.Add(Instantiate(LinePrefab, Rows, false).GetComponent<UILeaderBoardLine>());
        return mLines[index];
    }

    void UpdateRemainingTime()
    {
        RemainingTime.text = Tournaments.ClaimAvailable ? "تمام شد" : MathHelper.GetTimeStringWithoutTicks(Tournaments.RemainingTime);
    }
}
