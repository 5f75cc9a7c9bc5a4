using System;
using Dreams;
using UnityEngine.UI;

/// <summary>
/// Offers a reward for watching a video ad. Accepting plays the ad and, once it is watched, hands
/// the ad to the reward; declining calls the decline action.
/// </summary>
public class UIVideoWindow : UIWindow
{
    public Text RewardText;

    private Action<Ad> mOnWatched;
    private Action mOnDeclined;

    public void OpenVideoWindow(RewardType rewardType, string text, Action<Ad> onWatched, Action onDeclined)
    {
        mOnWatched = onWatched;
        mOnDeclined = onDeclined;
        RewardText.text = string.Format("با دیدن یک ویدیو {0} بگیرید", text);
        OpenWindow();
    }

    public void Accept()
    {
        CloseWindow();
        Action<Ad> onWatched = mOnWatched;
        Advertisement.Present(new Ad(AdType.Video, ad =>
        {
            if (ad.State == AdState.Shown)
                onWatched(ad);
            else if (ad.State == AdState.Failed)
                Dialog.Show(DialogType.Dialog, "برای گرفتن جایزه باید ویدیو را تا آخر ببینید");
            else
                Dialog.Show(DialogType.Dialog, "تبلیغی برای نمایش وجود ندارد.");
        }));
    }

    public void Decline()
    {
        CloseWindow();
        mOnDeclined();
    }
}
