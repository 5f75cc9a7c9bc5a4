/*
 * Plays the achievement and daily gift flows on a fresh phone and reads the labels and buttons
 * they change. The streak tests use ClaimedDaysAgo to move the save's LastEpochTime back by whole
 * days, then relaunch the same phone, so the start judges the streak from that stored time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 15 (achievements) and job 16 (the daily gift), through the start's scene code.
/// </summary>
public class RewardTests
{
    [Fact]
    public void AnAchievementMadeReadyByTapsPaysItsGemsOnce()
    {
        Game.Start();
        // Taps until the tap-count achievement reaches 10. The achievement's enum value also
        // serves as the card index and as the number in the label path.
        Assert.True(Game.TapUntil(() => AchievementManager.GetProgress(AchievementType.TapCount) >= 10));
        int index = (int)AchievementType.TapCount;
        Game.Run("click UIAchivmentWindow.OpenWindow");
        var card = Singleton<UIManager>.Instance.AchievementWindow.AchivmentCard[index];
        Assert.True(card.GetButton.interactable);
        // The first tier pays 5 gems. After the claim the button is off and the card shows the
        // next tier's 15.
        Assert.Equal("5", Game.Text("Achievement" + index + "/GemCount"));

        Game.Run("click UIAchivmentCard#" + index + ".ClaimRewards", "wait 3");
        Assert.Equal("5", Game.Text("GemText"));
        Assert.False(card.GetButton.interactable);
        Assert.Equal("15", Game.Text("Achievement" + index + "/GemCount"));
    }

    [Fact]
    public void TodaysGiftIsOfferedAtTheStartAndClaimedOnce()
    {
        Game.Start();
        Assert.Equal("هدیه روزانه", Game.Text("RightBar/DailyGift/Text"));
        Game.Run("click UIRightBar.OpendailyGiftWindow");
        Assert.EndsWith("امروز", Game.Text("DailyGift/Day0"));

        // Day 1 gives twice the stage reward in coins.
        Game.Run("click UIDailyGiftWindow.Claim", "wait 3");
        // The expected coins come from the current wave's stage reward, formatted as the label
        // formats it, so no other coins are expected in these three seconds.
        string coins = Number.ToString(2 * GameManager.CurrentWave.StageReward);
        Assert.Equal(coins, Game.Text("CoinText"));
        Assert.Null(Game.Text("RightBar/DailyGift/Text"));
        // A second claim on the same day leaves the coins unchanged, and day 0 is marked done.
        Game.Run("click UIRightBar.OpendailyGiftWindow", "click UIDailyGiftWindow.Claim", "wait 3");
        Assert.Equal(coins, Game.Text("CoinText"));
        Assert.EndsWith("✓", Game.Text("DailyGift/Day0"));
    }

    static void ClaimedDaysAgo(int days)
    {
        Game.Run("focus off");
        // With the game out of focus, the saved claim time is moved back: 0 keeps the claim today,
        // 1 puts it yesterday and 2 leaves a day missed.
        Game.EditSave(root => ((Dictionary<string, object>)root["DailyGiftManager"])["LastEpochTime"] = DateTime.Now.AddDays(-days).ToEpochTime());
    }

    [Fact]
    public void TheStreakGoesOnTheNextDayAndAMissedDayStartsItAgain()
    {
        string phone = Game.Start();
        Game.Run("click UIRightBar.OpendailyGiftWindow", "click UIDailyGiftWindow.Claim");
        ClaimedDaysAgo(0);
        Game.Launch(phone);
        Assert.Null(Game.Text("RightBar/DailyGift/Text"));

        ClaimedDaysAgo(1);
        Game.Launch(phone);
        Game.Run("click UIRightBar.OpendailyGiftWindow");
        // A claim yesterday makes day 1 today's gift, and that gift pays 5 gems.
        Assert.EndsWith("امروز", Game.Text("DailyGift/Day1"));
        Game.Run("click UIDailyGiftWindow.Claim", "wait 3");
        Assert.Equal("5", Game.Text("GemText"));

        ClaimedDaysAgo(2);
        Game.Launch(phone);
        Game.Run("click UIRightBar.OpendailyGiftWindow");
        // A gap of two days starts the streak again from day 0 and drops the mark on day 1.
        Assert.EndsWith("امروز", Game.Text("DailyGift/Day0"));
        Assert.DoesNotContain("✓", Game.Text("DailyGift/Day1"));
    }
}
