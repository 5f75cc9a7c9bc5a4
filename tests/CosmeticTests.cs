/*
 * Checks cosmetics, the user name and the avatar by driving the game with Game.Run clicks and
 * reading CosmeticManager, Player, AvatarManager and UI texts. Three tests restart the game on the
 * same phone with Game.Launch to check what lasts. One of them first changes the save with
 * Game.EditSave so the stage unlocks can be checked at stage 10.
 */
using System.Collections.Generic;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 17: cosmetics, the user name and the avatar, through the start's scene code.
/// </summary>
public class CosmeticTests
{
    static bool Shown(Cosmetic cosmetic)
    {
        // The cast requires CosmeticOject to hold a GameObject; activeSelf is that object's own
        // flag.
        return ((GameObject)cosmetic.CosmeticOject).activeSelf;
    }

    [Fact]
    public void ACosmeticIsPreviewedBoughtWithGemsAndEquipped()
    {
        Game.Start();
        var bows = Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.Kaman);
        Game.Run("click DevelopModeScripts.AddGem", "wait 3", "click UIManager.OpenItemShop", "click UICosmeticCard#2.ShowCosmetic");
        // Previewing bow 2 shows it in place of the equipped bow 0, and closing the shop puts bow
        // 0 back, so a preview changes nothing lasting.
        Assert.True(Shown(bows[2]) && !Shown(bows[0]));
        Game.Run("click UIItemShop.CloseItemShop");
        Assert.True(Shown(bows[0]) && !Shown(bows[2]));

        double damage = Singleton<Arash>.Instance.Damage;
        Game.Run("click UIManager.OpenItemShop", "click UICosmeticCard#2.BuyButton");
        // One AddGem gives 100 gems, and the bow takes all of them, so the text reads 0.
        Assert.Equal("0", Game.Text("GemText"));
        Assert.True(bows[2].IsEquipped && Shown(bows[2]));
        Assert.Equal("10%", Game.Text("ItemShop/StatPercentText"));
        // The 10% bonus multiplies Arash's damage by 1.1, compared to 6 decimal places.
        Assert.Equal(damage * 1.1, Singleton<Arash>.Instance.Damage, 6);

        Game.Run("click UICosmeticCard#0.EquipButton");
        Assert.True(bows[0].IsEquipped && Shown(bows[0]) && !Shown(bows[2]));
    }

    [Fact]
    public void CosmeticsUnlockByStageOrPrestigeAndTheHaloIsBoughtWithTournamentPoints()
    {
        string phone = Game.Start();
        var halos = Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.HaleNoor);
        // TabClick takes the CosmeticType as an int, here the HaleNoor tab.
        Game.Run("click DevelopModeScripts.AddTournamentPoint", "click UIManager.OpenItemShop", "click UIItemShop.TabClick " + (int)CosmeticType.HaleNoor,
            "click UICosmeticCard#2.BuyButton");
        Assert.True(halos[2].IsEquipped);
        // The single AddTournamentPoint click gave exactly the halo's price.
        Assert.Equal(0, Player.TournomentPoint.TournamentPoint);

        Game.Run("focus off");
        // The GameManager entry is set to stage 10 and its WaveData cleared. After the relaunch
        // the second Kaman must be unlocked but the second Kolah not yet, since that one comes
        // with a prestige.
        Game.EditSave(root =>
        {
            ((Dictionary<string, object>)root["GameManager"])["Stage"] = 10;
            ((Dictionary<string, object>)root["GameManager"])["WaveData"] = "";
        });
        Game.Launch(phone);
        Assert.True(Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.Kaman)[1].IsUnlocked);
        Assert.False(Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.Kolah)[1].IsUnlocked);

        var game = Object.FindObjectOfType<GameManager>();
        Game.Run("click UIPrestigeWindow.OpenWindow", "click UIPrestigeWindow.PrestigeButton", "click UIQuestionWindow.Ok");
        // The prestige must load MainGame again within 30 seconds with a new GameManager. The
        // Kolah unlock and the equipped halo must then both be kept.
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame && Object.FindObjectOfType<GameManager>() != game, 30f), "MainGame was not loaded again");
        Assert.True(Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.Kolah)[1].IsUnlocked);
        Assert.True(Singleton<CosmeticManager>.Instance.GetCosmetics(CosmeticType.HaleNoor)[2].IsEquipped);
    }

    [Fact]
    public void ABlacklistedUserNameIsRefusedAndAnotherOneKept()
    {
        string phone = Game.Start();
        var window = Singleton<UIManager>.Instance.UserNameChange.gameObject;
        // Submit takes the name as its argument. A blacklisted name opens a warning question,
        // leaves the shown name as Player and keeps the window open.
        Game.Run("click UIManager.OpenItemShop", "click UIItemShop.UserNameChange", "click UIUserNameChange.Submit bitch");
        Assert.Equal("شما از الفاظ نا مناسب استفاده کرده اید.", Game.Text("QuesestionText"));
        Assert.Equal("Player", Game.Text("ItemShop/UserName"));
        Assert.True(window.activeSelf);

        // Once the warning is closed, an accepted name replaces the shown one and closes the
        // window, and it is still there after the relaunch.
        Game.Run("click UIQuestionWindow.Ok", "click UIUserNameChange.Submit Rostam");
        Assert.Equal("Rostam", Game.Text("ItemShop/UserName"));
        Assert.False(window.activeSelf);
        Game.Launch(phone);
        Assert.Equal("Rostam", Player.Instance.UserName);
    }

    [Fact]
    public void OnlyAnUnlockedAvatarIsChosenAndTheChoiceLastsAcrossARestart()
    {
        string phone = Game.Start();
        Game.Run("click UIManager.OpenItemShop", "click UIItemShop.PlayerIconeChange");
        // Inactive items are included by the true argument, and the test pairs their indexes with
        // AvatarManager.Avatars.
        var items = Singleton<UIManager>.Instance.AvatarWindow.ContentParent.GetComponentsInChildren<UIAvatarItem>(true);
        Assert.Equal(AvatarClaimConditionsType.Gift, Singleton<AvatarManager>.Instance.Avatars[2].ConditionType);
        // The Gift avatar's button is disabled, while avatar 1's can be pressed.
        Assert.False(items[2].GetComponent<Button>().interactable);
        Assert.True(items[1].GetComponent<Button>().interactable);

        // Choosing needs the item click and then the window's Select; quit ends the game before
        // the relaunch checks the saved ID.
        Game.Run("click UIAvatarItem#1.Select", "click UIAvatarWindow.Select");
        Assert.Equal(1, Player.PlayerAvatar.ID);
        Game.Run("quit");
        Game.Launch(phone);
        Assert.Equal(1, Player.PlayerAvatar.ID);
    }
}
