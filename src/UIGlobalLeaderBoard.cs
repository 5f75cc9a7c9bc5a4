/*
 * Fetches the global rankings each time the window is enabled and lays them out on reusable lines,
 * which PreloadRows creates ahead of time or GetLine creates on demand. Lines left over from a
 * longer earlier list are hidden, and the player's own line appears once data arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top players by highest stage, and the player's own rank below them.
/// </summary>
public class UIGlobalLeaderBoard : UIWindow
{
    public Transform Rows;
    public GameObject LinePrefab;
    public UILeaderBoardLine PlayerLine;
    public Text Message;

    /// <summary>
    /// PreloadRows stops at this many lines; a longer ranking still gets its lines through GetLine.
    /// </summary>
    const int PRELOADED_ROWS = 100;

    private List<UILeaderBoardLine> mLines = new List<UILeaderBoardLine>();

    /// <summary>
    /// Makes the rows ahead, one a frame, so that opening the window does not stall.
    /// </summary>
    public IEnumerator PreloadRows()
    {
        while (mLines.Count < PRELOADED_ROWS)
        {
            // GetLine with the current count adds exactly one line per pass, so the loop ends
            // after 100 frames at most.
            GetLine(mLines.Count).gameObject.SetActive(false);
            yield return null;
        }
    }

    void OnEnable()
    {
        Message.text = "در حال دریافت رتبه ها";
        PlayerLine.gameObject.SetActive(false);
        LeaderBoard.GetRankings(ShowRankings, error =>
        {
            Message.text = error == LeaderBoard.Errors.NoInternet
                ? "برای دیدن رتبه ها باید به اینترنت متصل باشید"
                : "لطفا چند دقیقه دیگر دوباره تلاش کنید.";
        });
    }

    void ShowRankings(List<StandingData> entries, int myRank, int myStage)
    {
        Message.text = string.Empty;
        for (int i = entries.Count; i < mLines.Count; i++)
            mLines[i].gameObject.SetActive(false);
        for (int i = 0; i < entries.Count; i++)
        {
            UILeaderBoardLine line = GetLine(i);
            line.gameObject.SetActive(true);
            line.SetDataForLeaderBoard(entries[i]);
        }
        PlayerLine.gameObject.SetActive(true);
        PlayerLine.SetPlayerData(myRank, myStage);
    }

    UILeaderBoardLine GetLine(int index)
    {
        while (mLines.Count <= index)
            mLines.Add(Instantiate(LinePrefab, Rows, false).GetComponent<UILeaderBoardLine>());
        return mLines[index];
    }
}
