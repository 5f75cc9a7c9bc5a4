/*
 * Checks the fight's numeric rules on a running game. These cover wave HP and coin rewards per
 * stage, background changes and relic drops at stage boundaries, a boss killing a hired hero,
 * attacks travelling through the bullet pool, coin drops shared and credited once, Arash's
 * critical and boss multipliers, and the summed price of a multi-level upgrade. Each test starts
 * its own game and sets up what it needs by forcing the stage level, by adding stats through
 * StatManager under an owner object, or by clicking UI actions by name. Stats are held per owner,
 * so one owner's bonus can be removed on its own, as the critical one is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the fight rests on: waves and stages, attacks, coins, Arash's damage and upgrade price.
/// </summary>
public class WaveRulesTests
{
    /// <summary>
    /// Adds an enormous tap damage bonus under the given owner and recomputes the attack
    /// parameters, so one tap is expected to kill; the stage tests use it to advance quickly.
    /// </summary>
    static void OneShotKills(object owner)
    {
        StatManager.AddStat(owner, BonusCategory.TapDamage, 1e20f);
        Singleton<GameManager>.Instance.UpdateAttackParameters();
    }

    [Fact]
    public void WaveHPAndRewardFollowItsEnemiesAndTheStage()
    {
        Game.Start();
        var manager = Singleton<EnemyManager>.Instance;
        // A chest chance of 0 keeps the golden cart away until the test sets it to 1 further down.
        manager.GoldChestChance = 0;
        GameManager.CurrentStage.ForceLevelForTesting(3);

        // An enemy of stage 3 has 10 × 1.5² HP; the boss has ten times that, and their coins.
        Game.Run("click UIManager.JumpToBossFight");
        // Worked: a stage 3 enemy has 10 × 1.5² = 22.5 HP, and the boss has ten times that, 225.
        // The boss is the whole wave, so the wave HP and the live HP sum both equal 225. Its 22.5
        // coins are ten times an enemy's 2.25.
        Assert.Equal(225, GameManager.CurrentWave.WaveHP, 6);
        Assert.Equal(225, EnemyManager.CurrentHPSum, 6);
        Assert.Equal(22.5, EnemyManager.GetEnemy(0).KillReward.Coins, 6);

        Game.Run("click UIManager.LeaveBossFight");
        var wave = GameManager.CurrentWave;
        // A normal wave holds four enemies of 22.5 HP, 90 in all; its 9-coin stage reward is split
        // evenly, 9 / 4 = 2.25 per enemy.
        Assert.Equal(90, wave.WaveHP, 6);
        Assert.Equal(90, EnemyManager.CurrentHPSum, 6);
        Assert.Equal(9, wave.StageReward, 6);
        Assert.All(EnemyManager.GetEnemies(), e => Assert.Equal(wave.StageReward / 4, e.KillReward.Coins, 6));

        // The golden cart: one enemy's HP, and the coins of a whole wave.
        manager.GoldChestChance = 1;
        StatManager.AddStat(this, BonusCategory.HeadShotChance, 1e6f);
        // With the chance at 1, the next wave is the golden cart: one enemy with a single enemy's
        // 22.5 HP but the whole wave's 9 coins.
        Assert.True(Game.TapUntil(() => GameManager.CurrentWave != wave));
        Assert.Equal(1, EnemyManager.Count);
        Assert.Equal(22.5, GameManager.CurrentWave.WaveHP, 6);
        Assert.Equal(9, EnemyManager.GetEnemy(0).KillReward.Coins, 6);
    }

    [Fact]
    public void EveryTenthStageChangesTheBackgroundAndFromEightyGivesARelic()
    {
        Game.Start();
        var backgrounds = Singleton<GameManager>.Instance.StageData.BackGroundsInOrder;
        var transition = Singleton<UIManager>.Instance.Transition.BackChange;
        // Going from stage 9 to 10 keeps the first background with no transition. Only going from
        // 10 to 11 switches to the second background and shows the transition. Going from 80 to 81
        // shows the third background and pays one relic.
        Assert.True(backgrounds[0].activeSelf);
        OneShotKills(this);
        int relics = Player.Relics.Relics;

        // The level is set directly; jumping to the boss and killing it then advances exactly one
        // stage.
        GameManager.CurrentStage.ForceLevelForTesting(9);
        Game.Run("click UIManager.JumpToBossFight");
        Assert.True(Game.TapUntil(() => GameManager.CurrentStage.Level == 10));
        Assert.True(backgrounds[0].activeSelf, "bg0");
        Assert.False(transition.activeSelf, "transition");

        Game.Run("click UIManager.JumpToBossFight");
        Assert.True(Game.TapUntil(() => GameManager.CurrentStage.Level == 11));
        Assert.True(backgrounds[1].activeSelf && !backgrounds[0].activeSelf && transition.activeSelf);

        GameManager.CurrentStage.ForceLevelForTesting(80);
        Game.Run("click UIManager.JumpToBossFight");
        Assert.True(Game.TapUntil(() => GameManager.CurrentStage.Level == 81));
        Game.Run("wait 2");
        Assert.True(backgrounds[2].activeSelf);
        Assert.Equal(relics + 1, Player.Relics.Relics);
    }

    [Fact]
    public void ABossLeftAliveKillsAHiredHero()
    {
        Game.Start();
        var hero = Singleton<GameManager>.Instance.Heroes[0];
        // The hero's base cost is credited first so that ContractHero can pay for it, and its true
        // result confirms the hire.
        Player.AddCredit(Currency.CoinSack(hero.HeroData.BaseCost));
        Assert.True(Singleton<GameManager>.Instance.ContractHero(hero));

        // A boss far too strong for the hero, and a kill chance that cannot miss.
        GameManager.CurrentStage.ForceLevelForTesting(20);
        StatManager.AddStat(this, BonusCategory.ArtifactBossHeroKillChance, -10000);
        Game.Run("click UIManager.JumpToBossFight");
        // The kill comes 5 or 6 seconds of real time later; game time keeps pace in steps of 1 s.
        for (int i = 0; i < 8 && hero.State == HeroState.Contracted; i++)
            Game.Run("wait 1");
        // The loop stops as soon as the hero leaves Contracted, and eight one-second waits cover
        // the 5 or 6 s the kill takes; the boss wave must still be running afterwards.
        Assert.Equal(HeroState.Killed, hero.State);
        Assert.True(GameManager.CurrentWave.IsBossWave());
    }

    [Fact]
    public void AnAttackLandsThroughTheBulletPoolOnItsEnemyOnly()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        var manager = Singleton<EnemyManager>.Instance;
        var pool = arash.GetComponentInChildren<BulletPool>();
        var hits = new List<Attack>();
        // Every attack EnemyManager reports as a hit is collected here, so later checks can tell
        // whether a given attack landed.
        manager.OnAttacksHit += attacks => hits.AddRange(attacks);

        // The fake attack has no enemy, and Arash fires no arrow for it.
        Assert.False(Attack.Fake.Valid);
        Assert.Null(Attack.Fake.Enemy);
        arash.AttackInitiated(Attack.Fake);
        // Only the pool's own transform may be active among its children, so no arrow was taken
        // out for the fake attack.
        Assert.DoesNotContain(pool.gameObject.GetComponentsInChildren<Transform>(false), t => t != pool.transform);

        var enemy = EnemyManager.GetEnemy(0);
        double hp = enemy.HP, sum = EnemyManager.CurrentHPSum;
        var attack = manager.Attack(arash, 3, TargetLimb.Max, enemy);
        Assert.Same(enemy, attack.Enemy);
        pool.ShootOne(attack);
        Game.Run("wait 0.1");
        // 0.1 s after firing, the HP is unchanged: the damage lands only when the hit is reported,
        // not when the arrow is shot.
        Assert.Equal(hp, enemy.HP);
        Assert.True(EngineLoop.WaitFor(() => hits.Contains(attack), 5f));
        Assert.Equal(hp - 3, enemy.HP);
        Assert.Equal(sum - 3, EnemyManager.CurrentHPSum);

        // More than is left is capped at what is left, and kills.
        var last = manager.Attack(arash, 1000, TargetLimb.Max, enemy);
        // Worked: after 3 damage the enemy has hp − 3 left, so an attack of 1000 records only hp −
        // 3 as actual damage and is the killing blow.
        Assert.Equal(hp - 3, last.ActualDamage);
        pool.ShootOne(last);
        Assert.True(EngineLoop.WaitFor(() => hits.Contains(last), 5f));
        Assert.True(last.IsKillingBlow);
        Assert.DoesNotContain(enemy, EnemyManager.GetEnemies());

        // An attack whose enemy leaves the field (the wave is cancelled) lands without damage.
        var gone = manager.Attack(arash, 1, TargetLimb.Max, EnemyManager.GetEnemy(0));
        pool.ShootOne(gone);
        // Jumping to the boss cancels the current wave while the arrow is in flight, so the attack
        // ends up cancelled and is never reported as a hit.
        Game.Run("click UIManager.JumpToBossFight", "wait 1");
        Assert.True(gone.Cancelled);
        Assert.DoesNotContain(gone, hits);
    }

    [Fact]
    public void DroppedCoinsShareTheirWorthAndCreditItOnce()
    {
        Game.Start();
        var pool = Singleton<CoinPool>.Instance;
        var coins = pool.gameObject.GetComponentsInChildren<Coin>(true);
        double balance = Player.Coins.Coins;

        // Less than one coin is kept back until more comes.
        Player.AddCoin(Currency.CoinSack(0.5));
        // Half a coin drops nothing; adding 9.5 brings the amount held to 10, which drops as
        // several coins that share it.
        Assert.Equal(0, pool.CoinInScene);
        Player.AddCoin(Currency.CoinSack(9.5));
        var dropped = coins.Where(c => c.CoinState == CoinState.Dropped).ToArray();
        Assert.True(dropped.Length > 1);
        Assert.Equal(dropped.Length, pool.CoinInScene);

        dropped[0].CollectCoin();
        dropped[0].CollectCoin();
        // Worked: 10 coins spread over n dropped coins credit 10 / n for the collected one; the
        // second CollectCoin adds nothing, and the count in the scene falls by one only.
        Assert.Equal(balance + 10.0 / dropped.Length, Player.Coins.Coins, 6);
        Assert.Equal(dropped.Length - 1, pool.CoinInScene);

        // The shares of coins that find the pool empty wait for the next drop.
        for (int i = 0; i < 3; i++)
            Player.AddCoin(Currency.CoinSack(100));
        // Three drops of 100 take every coin out of the pool, so later shares have to wait.
        Assert.DoesNotContain(coins, c => c.CoinState == CoinState.InPool);
        Game.Run("wait 5");
        Player.AddCoin(Currency.CoinSack(1));
        Game.Run("wait 5");
        // After the waits the whole 10 + 300 + 1 = 311 has reached the balance. That includes the
        // first drop's uncollected coins and the shares held back while the pool was empty.
        Assert.Equal(balance + 311, Player.Coins.Coins, 6);
    }

    [Fact]
    public void ArashDamageTakesTheCriticalAndBossBonuses()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        var attacks = new List<Attack>();
        Singleton<EnemyManager>.Instance.OnAttacksInitiated += a => attacks.AddRange(a);
        // Clears the list, has Arash prepare one shot, runs a frame and returns the damage
        // requested by the first attack started.
        Func<double> shot = () =>
        {
            attacks.Clear();
            arash.PrepareShoot(true);
            EngineLoop.Frame();
            return attacks[0].RequestedDamage;
        };
        // No head-shots and, until the critical owner adds its chance, no criticals.
        StatManager.AddStat(this, BonusCategory.HeadShotChance, -100);
        // The -100 bonuses bring the head-shot and critical chances down to nothing, so the first
        // shot equals Arash's plain Damage.
        StatManager.AddStat(this, BonusCategory.CriticalChance, -100);
        double damage = arash.Damage;
        Assert.Equal(damage, shot());

        var critical = new object();
        StatManager.AddStat(critical, BonusCategory.CriticalChance, 1e6f);
        StatManager.AddStat(this, BonusCategory.CriticalMultiplier, 50);
        StatManager.AddStat(this, BonusCategory.ArtifactCriticalMultyplier, 20);
        // With certain criticals, the two multiplier bonuses give 3.5 × 1.2 = 4.2 times the plain
        // damage.
        Assert.Equal(3.5 * 1.2 * damage, shot(), 4);

        Game.Run("click UIManager.JumpToBossFight");
        StatManager.AddStat(this, BonusCategory.AllDamageAgainstBoss, 100);
        // Worked: +100 against the boss doubles the damage, 2 × 4.2 = 8.4 times plain; removing
        // the critical owner's chance leaves only the doubling.
        Assert.Equal(2 * 4.2 * damage, shot(), 4);
        StatManager.Remove(critical);
        Assert.Equal(2 * damage, shot(), 4);
    }

    [Fact]
    public void ArashUpgradePriceSumsItsLevelsAndAFailedPaymentChangesNothing()
    {
        Game.Start();
        var arash = Singleton<Arash>.Instance;
        Game.Run("click UIManager.WindowSelect 0");
        // Slider value 2 selects the 100x multiplier, which ValueChange then applies and the label
        // confirms.
        UnityEngine.Object.FindObjectOfType<UIMultyplierWindow>().Slider.value = 2;
        Game.Run("click UIMultyplierWindow.ValueChange");
        Assert.Equal("100 x", Game.Text("MultiplierText"));

        // Level l costs min(25, base 5 + l - 2) × 1.0747^(l - 2); 100x buys levels 2 to 101.
        double cost = Enumerable.Range(2, 100).Sum(l => Math.Min(25, 3 + l) * Math.Pow(1.0747, l - 2));
        // Worked: level 2 costs min(25, 5) × 1.0747⁰ = 5, and from level 22 the base is capped at
        // 25; the price for reaching level 101 sums levels 2 to 101.
        Assert.Equal(cost, arash.GetUpgradeCostWithMultiplier(101).Coins, 6);
        Assert.Equal(Number.ToString(cost), Game.Text("UpgradCostText"));

        double coins = Player.Coins.Coins;
        string dpt = Game.Text("ArashWindow/DPTText");
        Game.Run("click UIArashWindow.UpgradeArash");
        Assert.Equal(1, arash.Level);
        // The 100-level price is more than the started game's coins, so the click fails and the
        // level, the balance and both texts stay as they were.
        Assert.Equal(coins, Player.Coins.Coins);
        Assert.Equal("1", Game.Text("ArashWindow/LevelText"));
        Assert.Equal(dpt, Game.Text("ArashWindow/DPTText"));
    }
}
