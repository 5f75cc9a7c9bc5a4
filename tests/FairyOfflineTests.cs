using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 10 and 11: the fairy's rewards and the coins earned while away, through the start's scene code.
/// </summary>
public class FairyOfflineTests
{
    /// <summary>
    /// The phone was away that long since its saves: each save's time, kept in its name, moves back.
    /// </summary>
    static void Away(int seconds)
    {
        foreach (var file in Directory.GetFiles(DataStore.SavePath, "*.data").OrderBy(f => f, StringComparer.Ordinal))
        {
            var name = Path.GetFileNameWithoutExtension(file).Split(',');
            var time = DateTime.ParseExact(name[1], "yyyyMMddHHmmss", CultureInfo.InvariantCulture).AddSeconds(-seconds);
            File.Move(file, Path.Combine(DataStore.SavePath, name[0] + "," + time.ToString("yyyyMMddHHmmss") + ".data"));
        }
    }

    // The heroes' coins while away: a stage reward per 10 s, over the time the heroes take to clear a wave.
    static double OfflineCoins(int seconds)
    {
        var wave = GameManager.CurrentWave;
        return wave.StageReward * (seconds / 10) / (wave.WaveHP / Singleton<GameManager>.Instance.AllHeroesDPS + 0.05);
    }

    static void HireKaveh()
    {
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5", "click UIManager.WindowSelect 1", "click UIHeroButton#0.BuyBtn");
    }

    [Fact]
    public void TappingTheFlyingFairyGivesItsReward()
    {
        Game.Start();
        // Three rewards shown before; each pop-up closes on its own after its fade-out.
        var popups = Singleton<UIManager>.Instance.RewardManager.RewardWindow;
        for (int i = 0; i < 3; i++)
            Game.Run("click DevelopModeScripts.AddCredit", "wait 3");
        Assert.DoesNotContain(popups, w => w.gameObject.activeSelf);
        var fairy = Singleton<Fairy>.Instance;
        double coins = Player.Coins.Coins, stageReward = GameManager.CurrentWave.StageReward;
        var rewards = new List<RewardType>();
        fairy.OnFairyCollected += (type, duration) => rewards.Add(type);
        // The fairy flies once no tutorial runs and a minute has passed.
        Game.Run("click DevelopModeScripts.SkipTutorial");
        Assert.True(EngineLoop.WaitFor(() => fairy.FairyObject.activeSelf, 30f), "the fairy did not fly");

        Game.Run("tap Fairy", "wait 1");
        Assert.Single(popups, w => w.gameObject.activeSelf);
        Game.Run("wait 3");
        Assert.DoesNotContain(popups, w => w.gameObject.activeSelf);
        // With an ad ready the first pick is still a free one: three stage rewards of coins, or a gem.
        var reward = Assert.Single(rewards);
        if (reward == RewardType.NormalGold)
            Assert.Equal(coins + 3 * stageReward, Player.Coins.Coins, 6);
        else
            Assert.Equal((RewardType.NormalGem, 1), (reward, Player.Gems.Gems));
        Assert.False(fairy.FairyObject.activeSelf);

        // A tap after the next flight's time has run out, while it flies off, gives nothing.
        Assert.True(EngineLoop.WaitFor(() => fairy.FairyObject.activeSelf, 30f), "the fairy did not fly again");
        Game.Run("wait 10.5", "tap Fairy", "wait 1");
        Assert.Single(rewards);
    }

    [Fact]
    public void AFairyVideoPaysWhenWatchedAndNothingWhenDeclinedAndAnAbilityFiresForced()
    {
        Game.Start();
        var fairyRewards = Singleton<Fairy>.Instance.FairyReward;
        var video = Singleton<UIManager>.Instance.VideoWindow;
        double stageReward = GameManager.CurrentWave.StageReward;

        // The ad stand-in has its first ad two seconds in.
        Game.Run("wait 3");
        fairyRewards.Reward(RewardType.SuperGold);
        Assert.True(video.gameObject.activeSelf);
        Game.Run("click UIVideoWindow.Accept", "wait 4");
        Assert.False(video.gameObject.activeSelf);
        Assert.Equal(100 * stageReward, Player.Coins.Coins, 6);

        fairyRewards.Reward(RewardType.SuperGem);
        Game.Run("click UIVideoWindow.Decline", "wait 4");
        Assert.False(video.gameObject.activeSelf);
        Assert.Equal(0, Player.Gems.Gems);

        // A forced ability fires though it is still locked, and its own state does not change.
        var kamandaran = UnityEngine.Object.FindObjectOfType<Kamandaran>();
        int hits = 0;
        Singleton<EnemyManager>.Instance.OnAttacksHit += list => hits += list.FindAll(a => a.AttackerType == AttackerType.Spell).Count;
        fairyRewards.Reward(RewardType.Kamandaran);
        Game.Run("wait 1");
        Assert.True(hits > 0, "the forced ability shot nothing");
        Assert.Equal(AbilityState.Invalid, kamandaran.State);
    }

    [Fact]
    public void ALaterStartOffersTheCoinsEarnedWhileAway()
    {
        string phone = Game.Start();
        HireKaveh();
        Game.Run("quit");
        Away(605);

        Game.Launch(phone);
        var bar = Singleton<UIManager>.Instance.RightBar;
        Assert.True(bar.OffLineGoldIcone.activeSelf);
        double offer = OfflineCoins(600), coins = Player.Coins.Coins;
        Assert.True(offer > 1);
        Game.Run("click UIRightBar.GetOfflineMoney", "wait 4");
        Assert.False(bar.OffLineGoldIcone.activeSelf);
        // The heroes may have earned more meanwhile.
        Assert.True(Player.Coins.Coins >= coins + offer - 1e-6, "took " + (Player.Coins.Coins - coins) + " of " + offer);
    }

    [Fact]
    public void CoinsWhileAwayNeedThirtySecondsAndStopGrowingAfterThreeDays()
    {
        Game.Start();
        // A return before the first save has nothing to pay and fails nothing.
        var errors = Game.Errors();
        Game.Run("focus on");
        Assert.Empty(errors);
        HireKaveh();
        var offers = new List<double>();
        Singleton<GameManager>.Instance.OnEarnMoney += offers.Add;

        Game.Run("focus off");
        Away(20);
        Game.Run("focus on");
        Assert.Empty(offers);

        Game.Run("focus off");
        Away(4 * 86400);
        Game.Run("focus on");
        Assert.Equal(OfflineCoins(3 * 86400), Assert.Single(offers), 6);
        Assert.True(Singleton<UIManager>.Instance.RightBar.OffLineGoldIcone.activeSelf);
    }
}
