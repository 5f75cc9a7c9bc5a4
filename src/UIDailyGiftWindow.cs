using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Shows the days of the daily gift streak and claims today's gift, once: after the claim no day
/// is selected until the next day.
/// </summary>
public class UIDailyGiftWindow : UIWindow
{
    /// <summary>
    /// One text per day, in the order of DailyGiftManager.Gifts.
    /// </summary>
    public Text[] DayTexts;
    public Button ClaimButton;

    void OnEnable()
    {
        Refresh();
    }

    public void Claim()
    {
        // Only a selected gift is today's unclaimed one; Claim marks it claimed.
        if (!Singleton<DailyGiftManager>.Instance.Gifts.Any(gift => gift.State == GiftState.Selected))
            return;

        Singleton<DailyGiftManager>.Instance.Claim();
        CloseWindow();
    }

    void Refresh()
    {
        DailyGift[] gifts = Singleton<DailyGiftManager>.Instance.Gifts;
        for (int i = 0; i < gifts.Length && i < DayTexts.Length; i++)
        {
            string state = gifts[i].State == GiftState.Claimed ? "✓" : gifts[i].State == GiftState.Selected ? "امروز" : string.Empty;
            DayTexts[i].text = string.Format("روز {0}\n{1}{2}\n{3}", gifts[i].DayNumber, gifts[i].Count, gifts[i].Type.Title(), state);
        }
        ClaimButton.interactable = gifts.Any(gift => gift.State == GiftState.Selected);
    }
}
