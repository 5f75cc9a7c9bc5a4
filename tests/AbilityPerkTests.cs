/*
 * Drives the game through Game.Run command strings, such as clicks on component methods, waits and
 * a held touch. It then checks abilities and perks through component state, singletons, Player
 * balances and UI texts read by path. Each test begins with Game.Start and opens windows through
 * UIManager.WindowSelect. Handlers added to EnemyManager.OnAttacksHit and PerkManager.OnActivated
 * count what the later clicks did, and they stay subscribed until the test ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 8 and 9: Arash's abilities and the perks, through the start's scene code.
/// </summary>
public class AbilityPerkTests
{
    [Fact]
    public void AbilitiesUnlockWithArashAreUpgradedCastChargeAndBuyTheirChargeTime()
    {
        Game.Start();
        var kamandaran = Object.FindObjectOfType<Kamandaran>();
        var tireGeran = Object.FindObjectOfType<TireGeran>();
        Game.Run("click DevelopModeScripts.AddCredit", "click DevelopModeScripts.AddGem", "wait 5", "click UIManager.WindowSelect 0");
        // Four upgrades take Arash to level 5. Before each upgrade the ability is still Invalid,
        // so no lower level unlocks it.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(AbilityState.Invalid, kamandaran.State);
            Game.Run("click UIArashWindow.UpgradeArash");
        }
        // Arash level 5 unlocks Kamandaran only.
        Assert.Equal(AbilityState.Ready, kamandaran.State);
        Assert.Equal(AbilityState.Invalid, tireGeran.State);

        // A short fire (a -90% duration bonus) is taken when the upgrade rebuilds the durations.
        StatManager.AddStat(this, BonusCategory.ArtifactKamandaranDuration, -90);
        // The balance and the price are read before the click so the exact deduction can be
        // checked; the 6 is the decimal precision Assert.Equal uses for doubles.
        double coins = Player.Coins.Coins, price = kamandaran.GetUpgradePrice().Coins;
        Game.Run("click ArashSpellCard#0.UpgradeSpell");
        Assert.Equal(2, kamandaran.Level);
        Assert.Equal(coins - price, Player.Coins.Coins, 6);
        Assert.Equal("2", Game.Text("SpellCard0/SpellLevelText"));
        // Its info shows the 600 s charge as minutes and seconds.
        Game.Run("click ArashSpellCard#0.ShowInfo");
        // The expected format is minutes, an apostrophe, two-digit seconds and a double quote.
        Assert.Equal("10'00\"", Game.Text("SpellInfo/ChargTime"));
        Game.Run("click UISpellInfo.CloseWindow");

        int hits = 0;
        // Only Spell attacks are counted, so hits from other attacker types don't satisfy the
        // check below.
        Singleton<EnemyManager>.Instance.OnAttacksHit += list => hits += list.FindAll(a => a.AttackerType == AttackerType.Spell).Count;
        Game.Run("click Kamandaran.Execute", "wait 1");
        Assert.Equal(AbilityState.Firing, kamandaran.State);
        Assert.True(hits > 0, "the ability shot nothing");
        // Charging must come within 10 seconds, which the -90% duration bonus added above allows.
        Assert.True(EngineLoop.WaitFor(() => kamandaran.State == AbilityState.Charging, 10f), "the ability did not charge");

        int gems = Player.Gems.Gems, gemPrice = kamandaran.GetBuyBackGemPrice().Gems;
        // A price above 1 makes the gem subtraction below check a real charge.
        Assert.True(gemPrice > 1);
        Game.Run("click UISpellButton#0.BuyChargeTimeButton");
        Assert.Equal(AbilityState.Ready, kamandaran.State);
        Assert.Equal(gems - gemPrice, Player.Gems.Gems);
    }

    [Fact]
    public void PerksAreBoughtInTheShopAndEachDoesItsWork()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        // The reward is read before any purchase; the payouts below are asserted as multiples of
        // it.
        double reward = GameManager.CurrentWave.StageReward;
        // The gem sums below start from 400 after four AddGem clicks, so each click gives 100.
        Game.Run("click DevelopModeScripts.AddGem", "click DevelopModeScripts.AddGem", "click DevelopModeScripts.AddGem",
            "click DevelopModeScripts.AddGem", "wait 5", "click UIManager.WindowSelect 3");

        // MoneyRain and BigMoneyRain ask first, then pour 1700 and 10000 stage rewards.
        Game.Run("click UIPerkCard#0.BuyButton", "click UIQuestionWindow.Ok", "wait 4");
        // The coins equal the payout exactly, so the balance held no coins before: 1700 × reward.
        Assert.Equal(1700 * reward, Player.Coins.Coins, 6);
        Game.Run("click UIPerkCard#4.BuyButton", "click UIQuestionWindow.Ok", "wait 4");
        Assert.Equal(11700 * reward, Player.Coins.Coins, 6);
        // 400 gems less 30 for card #0 and 150 for card #4.
        Assert.Equal(400 - 30 - 150, Player.Gems.Gems);

        Game.Run("click UIPerkCard#2.BuyButton");
        Assert.True(Singleton<GameManager>.Instance.HeroDefencePerk);

        // Doom kills the whole wave.
        var wave = GameManager.CurrentWave;
        int kills = 0;
        Singleton<EnemyManager>.Instance.OnAttacksHit += list => kills += list.FindAll(a => a.IsKillingBlow).Count;
        // The enemy count is taken before Doom. Every killing blow the handler counts must add up
        // to it, and a new wave object must follow.
        int enemies = EnemyManager.Count;
        Game.Run("click UIPerkCard#3.BuyButton");
        Assert.Equal(enemies, kills);
        Assert.NotSame(wave, GameManager.CurrentWave);

        // A held touch shoots on its own while TwoMinTouch runs.
        Game.Run("click UIPerkCard#1.BuyButton");
        // Taps are counted before and after a one-second hold, and more than 10 must come from it.
        int taps = arash.TapCount;
        Game.Run("hold 1");
        Assert.True(arash.TapCount - taps > 10, "holding shot " + (arash.TapCount - taps));
        // The three later buys take 60 + 40 + 50 = 150 more gems, leaving 70.
        Assert.Equal(400 - 30 - 150 - 60 - 40 - 50, Player.Gems.Gems);
    }

    [Fact]
    public void ATimedPerkRunsOncePerUseAndAPerkNeedsAChargeOrGems()
    {
        Game.Start();
        var activated = new List<Perk>();
        Singleton<PerkManager>.Instance.OnActivated += activated.Add;
        // With no gems added yet, this click must not activate the perk.
        Game.Run("click UIManager.WindowSelect 3", "click UIPerkCard#2.BuyButton");
        Assert.Empty(activated);
        Assert.False(PerkManager.GetPerk(Perks.HeroDefence).IsActive);

        // After 100 gems and a wait, the same click fires OnActivated exactly once, and the perk
        // is left active with no charges.
        Game.Run("click DevelopModeScripts.AddGem", "wait 5", "click UIPerkCard#2.BuyButton");
        var perk = Assert.Single(activated);
        Assert.Equal(Perks.HeroDefence, perk.Type);
        Assert.True(perk.IsActive);
        Assert.Equal(0, perk.ChargeCount);
    }
}
