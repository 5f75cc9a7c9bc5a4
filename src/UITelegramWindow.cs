/*
 * Telegram promotion window. Joining opens the channel link, grants the gem reward with a popup
 * and marks it claimed. Not Now counts another promotion view, and No sets the flag that stops the
 * window from being shown.
 */
using Dreams;
using UnityEngine;

public class UITelegramWindow : UIWindow
{
    public void Join()
    {
        // The network list is indexed by enum value, so its order must match SocialNetworkType.
        SocialContent telegram =  Singleton<SocialNetWorkManager>.Instance.SocialNetworks[(int)SocialNetworkType.Telegram];
        Application.OpenURL(telegram.Url);
        var sack = Currency.GemSack(telegram.GetReward());
        Player.AddGem(sack);
        UIManager.ShowReward(RewardType.SuperGem, -1, sack.ToString());
        telegram.Claim();
        CloseWindow();
    }
    public void NotNow()
    {
        CloseWindow();
        Player.PromotionWindowCount++;
    }

    public void No()
    {
        CloseWindow();
        Player.DoNotShowTelegramWindow = true;
    }

}
