/*
 * Drives the fight through the running scene: taps and clicks go through Game.Run and
 * Game.TapUntil, and results are read back from singletons, EnemyManager totals, Player balances
 * and the visible texts that Game.Text finds. Stat bonuses are added to StatManager with the test
 * object as their key, so StatManager.Remove(this) clears them before new ones go in.
 * FloatingNumber and CameraShakes are the shared probes for what a tap shows. Each test begins
 * with its own Game.Start on a new phone.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;
using Xunit;

/// <summary>
/// Jobs 3 to 6: the fight, the coins and Arash's upgrade, through the start's scene code.
/// </summary>
public class FightTests
{
    static Text FloatingNumber()
    {
        // Waits up to 5 s for any pooled damage text to become active.
        Assert.True(EngineLoop.WaitFor(() => Singleton<UIManager>.Instance.DamageText.Any(t => t.gameObject.activeSelf), 5f), "no damage number");
        // Returns the first active text in the pool's order, so the caller reads that one number.
        return Singleton<UIManager>.Instance.DamageText.First(t => t.gameObject.activeSelf);
    }

    // EnemyManager holds the camera at x 0.147 every frame; only a shake moves it off.
    static bool CameraShakes()
    {
        // The float is compared exactly, so any offset from the rest position, however small,
        // counts as a shake.
        return Singleton<GameManager>.Instance.CameraSahake.transform.localPosition.x != 0.147f;
    }

    [Fact]
    public void TapsShootArrowsThatHurtEnemiesWithNumbersHeadShotsAndCriticals()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        var ui = Singleton<UIManager>.Instance;
        // A chance far above 100 makes each arrow at a normal enemy a head-shot.
        StatManager.AddStat(this, BonusCategory.HeadShotChance, 1e6f);

        // The first wave may be a golden cart, one enemy that a head-shot kills; kill it and let the
        // normal wave after it come on.
        Singleton<EnemyManager>.Instance.GoldChestChance = 0;
        // Kept by reference so the loop below can tell when the cart's wave has been replaced.
        var cart = GameManager.CurrentWave;
        // A wave of exactly one enemy is taken to be the cart.
        if (EnemyManager.Count == 1)
        {
            Assert.True(Game.TapUntil(() => GameManager.CurrentWave != cart));
            // Gives the next wave time to come on before its HP is summed.
            Game.Run("wait 2");
        }
        double hp = EnemyManager.CurrentHPSum;
        Game.Run("tap");
        Assert.True(arash.TapCount > 0);
        var text = FloatingNumber();
        // A head-shot shows this label instead of a number, shaped for right-to-left display by
        // RtlFix.
        Assert.Equal(UPersianUtils.RtlFix("شلیک به سر"), text.text);
        Assert.True(CameraShakes());
        // Both the enemies' summed HP and the wave's health bar must drop.
        Assert.True(EnemyManager.CurrentHPSum < hp && ui.WaveHealthBar.value < 1);

        // No head-shots now, and every arrow a critical.
        StatManager.Remove(this);
        // After Remove(this) the huge chance is gone, and this negative bonus keeps head-shots
        // off.
        StatManager.AddStat(this, BonusCategory.HeadShotChance, -100);
        StatManager.AddStat(this, BonusCategory.CriticalChance, 1e6f);
        Game.Run("wait 2");
        hp = EnemyManager.CurrentHPSum;
        Game.Run("tap");
        text = FloatingNumber();
        // A critical deals three times the tap damage; with Damage 10 the text would read "30"
        // through Number.ToString.
        Assert.Equal(Number.ToString(arash.Damage * 3), text.text);
        Assert.Equal(36, text.fontSize);
        Assert.True(CameraShakes());
        // The HP sum drops by exactly that amount, to 6 places, so only the one arrow struck.
        Assert.Equal(hp - arash.Damage * 3, EnemyManager.CurrentHPSum, 6);
    }

    [Fact]
    public void WavesAdvanceAndTheBossIsLeftFailedAndKilled()
    {
        Game.Start();
        var ui = Singleton<UIManager>.Instance;
        var failures = new List<bool>();
        // Each bool passed to OnBossKillFailed is recorded in order.
        Singleton<GameManager>.Instance.OnBossKillFailed += failures.Add;

        // Every arrow at a normal enemy is a head-shot, which kills it; the boss is never head-shot.
        StatManager.AddStat(this, BonusCategory.HeadShotChance, 1e6f);
        // No boss timer text exists before the boss wave.
        Assert.Null(Game.Text("BossTime"));
        Assert.True(Game.TapUntil(() => GameManager.CurrentWave.IsBossWave()));
        Game.Run("wait 1");
        Assert.True(ui.LeaveBossButton.activeSelf);
        Assert.NotNull(Game.Text("BossTime"));

        // Leaving records true and keeps the counter at wave 4 of 5.
        Game.Run("click UIManager.LeaveBossFight");
        Assert.Equal(new[] { true }, failures);
        Assert.Equal("4/5", Game.Text("WaveNumberText"));
        Assert.True(ui.FightBossButton.activeSelf && !ui.LeaveBossButton.activeSelf);
        // Until the boss is fought again, the wave before it comes back.
        var wave = GameManager.CurrentWave;
        // Taps until the wave object changes; the counter still reads 4/5, so the wave before the
        // boss repeats.
        Assert.True(Game.TapUntil(() => GameManager.CurrentWave != wave));
        Assert.Equal("4/5", Game.Text("WaveNumberText"));

        // Waiting 31 s lets the boss fight run out, which records false.
        Game.Run("click UIManager.JumpToBossFight", "wait 31");
        Assert.Equal(new[] { true, false }, failures);
        Assert.Equal("4/5", Game.Text("WaveNumberText"));

        Game.Run("click UIManager.JumpToBossFight");
        StatManager.AddStat(this, BonusCategory.TapDamage, 1e6f);
        // Called so the huge tap-damage bonus takes effect before the taps.
        Singleton<GameManager>.Instance.UpdateAttackParameters();
        Assert.True(Game.TapUntil(() => Game.Text("StageNumberText") == "2"));
        // Killing the boss moves on to stage 2, wave 1/5, and adds no failure.
        Assert.Equal("1/5", Game.Text("WaveNumberText"));
        Assert.Equal(2, failures.Count);
    }

    [Fact]
    public void KilledEnemiesDropCoinsCollectedIntoTheBalance()
    {
        Game.Start();
        // The true argument also finds inactive coins, so every pooled coin is watched.
        var coins = Object.FindObjectOfType<CoinPool>().gameObject.GetComponentsInChildren<Coin>(true);
        double balance = Player.Coins.Coins;
        string text = Game.Text("CoinText");

        StatManager.AddStat(this, BonusCategory.HeadShotChance, 1e6f);
        Game.Run("tap");
        Assert.True(EngineLoop.WaitFor(() => coins.Any(c => c.CoinState == CoinState.Dropped), 5f), "no coin dropped");
        // A dropped coin adds nothing until it is collected.
        Assert.Equal(balance, Player.Coins.Coins);
        Assert.True(EngineLoop.WaitFor(() => Player.Coins.Coins > balance, 5f), "the coin was not collected");
        Assert.NotEqual(text, Game.Text("CoinText"));
        // The coin label shows the new balance through Number.ToString.
        Assert.Equal(Number.ToString(Player.Coins.Coins), Game.Text("CoinText"));
    }

    [Fact]
    public void UpgradingArashPaysThePriceForOneOrTenLevels()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        // Enough credit is added for both upgrades below.
        Player.AddCredit(Currency.CoinSack(1000));
        double coins = Player.Coins.Coins;
        Game.Run("click UIManager.WindowSelect 0");
        Assert.Equal("1", Game.Text("ArashWindow/LevelText"));
        string dpt = Game.Text("ArashWindow/DPTText");

        // The argument is the target level: level 1 to 2 here, and 2 to 12 further down.
        double cost = arash.GetUpgradeCostWithMultiplier(2).Coins;
        Assert.Equal(Number.ToString(cost), Game.Text("UpgradCostText"));
        Game.Run("click UIArashWindow.UpgradeArash");
        Assert.Equal("2", Game.Text("ArashWindow/LevelText"));
        Assert.NotEqual(dpt, Game.Text("ArashWindow/DPTText"));
        Assert.Equal(coins - cost, Player.Coins.Coins, 6);

        // Slider value 1 picks the ×10 step, as the label below shows.
        Object.FindObjectOfType<UIMultyplierWindow>().Slider.value = 1;
        // ValueChange is clicked to apply the slider value set above.
        Game.Run("click UIMultyplierWindow.ValueChange");
        Assert.Equal("10 x", Game.Text("MultiplierText"));
        coins = Player.Coins.Coins;
        // From level 2 with ×10 the target is 12, and one payment covers all ten levels.
        cost = arash.GetUpgradeCostWithMultiplier(12).Coins;
        Assert.Equal(Number.ToString(cost), Game.Text("UpgradCostText"));
        Game.Run("click UIArashWindow.UpgradeArash");
        Assert.Equal("12", Game.Text("ArashWindow/LevelText"));
        Assert.Equal(coins - cost, Player.Coins.Coins, 6);
    }
}
