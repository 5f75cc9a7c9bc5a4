using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 21 and 22: the timed offer and the shop's gem packs go to the store, which answers unpaid;
/// the social links pay their gems.
/// </summary>
public class ShopTests
{
    [Fact]
    public void OfferFromTheThirdLaunchEndsUnpaidAndStaysUnclaimed()
    {
        string phone = Game.Start();
        Game.Run("quit");
        Game.Launch(phone);
        Assert.False(Singleton<UIManager>.Instance.OfferWindow.gameObject.activeSelf);
        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 1");
        Assert.NotNull(OfferManager.CurrentOffer);
        Assert.StartsWith("2:59:", Game.Text("RightBar/OfferTimer"));
        Assert.StartsWith("فقط ", Game.Text("Offer/Cost"));

        int gems = Player.Gems.Gems;
        Game.Run("click UIOfferWindow.Buy");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Loading/Content0/ExplainText") == null, 5f));
        Game.Run("wait 2");
        Assert.Equal(gems, Player.Gems.Gems);
        Assert.True(Singleton<UIManager>.Instance.OfferWindow.gameObject.activeSelf);

        // Not claimed, so the next launch offers it again.
        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 1");
        Assert.NotNull(OfferManager.CurrentOffer);
        Assert.NotNull(Game.Text("RightBar/OfferTimer"));
    }

    [Fact]
    public void GemPackEndsUnpaidAndGivesNothingWhileSocialLinksPayTheirGemsOnce()
    {
        Game.Start();
        Game.Run("click UIMailBox.CloseWindow", "click UIManager.WindowSelect 3");
        Assert.Equal("700 الماس", Game.Text("IAPCard(Clone)#2/Title"));
        int gems = Player.Gems.Gems;
        Game.Run("click UIIAPCard#2.Buy");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Loading/Content0/ExplainText") == null, 5f));
        Game.Run("wait 2");
        Assert.Equal(gems, Player.Gems.Gems);

        // The first social card opens its page and pays 10 gems, then goes.
        Assert.Equal("10 الماس", Game.Text("SocialCard(Clone)#0/Title"));
        Game.Run("click UISocialCard#0.ButtonClick", "wait 2");
        Assert.Equal("https://instagram.com/", EngineLoop.OpenedUrls.Last());
        Assert.Equal(gems + 10, Player.Gems.Gems);
        Assert.True(Singleton<SocialNetWorkManager>.Instance.SocialNetworks[0].Claimed);
        Assert.Single(Object.FindObjectsOfType<UISocialCard>());

        // The Telegram prompt pays the same 10 gems of its network.
        Game.Run("click UITelegramWindow.OpenWindow", "click UITelegramWindow.Join", "wait 2");
        Assert.Equal("https://t.me/", EngineLoop.OpenedUrls.Last());
        Assert.Equal(gems + 20, Player.Gems.Gems);
        Assert.True(Singleton<SocialNetWorkManager>.Instance.SocialNetworks[1].Claimed);
    }
}
