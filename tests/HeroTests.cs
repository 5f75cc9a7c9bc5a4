using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 7: the heroes, and a hero's death and revival, through the start's scene code.
/// </summary>
public class HeroTests
{
    static UIHeroButton Card(Hero hero)
    {
        return Object.FindObjectsOfType<UIHeroButton>().Single(c => c.Hero == hero);
    }

    [Fact]
    public void HeroesBecomeAvailableAreHiredOnceLevelBuySkillsAndFight()
    {
        Game.Start();
        var heroes = Singleton<GameManager>.Instance.Heroes;
        Hero kaveh = heroes[0], saam = heroes[1];
        // A hero gets his card once he is available, as coins grow.
        Game.Run("click UIManager.WindowSelect 1");
        Assert.Equal(HeroState.NotAvailable, saam.State);
        Assert.DoesNotContain(Object.FindObjectsOfType<UIHeroButton>(), c => c.Hero == saam);
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5");
        Assert.Equal(HeroState.Available, saam.State);
        Assert.Equal("175", Card(saam).BuyPrice.text);

        // The price is paid once.
        double coins = Player.Coins.Coins;
        Game.Run("click UIHeroButton#0.BuyBtn");
        Assert.True(kaveh.Contracted);
        Assert.Equal(coins - 50, Player.Coins.Coins);

        // Nine levels up to 10, where the first skill is bought: +50% DPS.
        coins = Player.Coins.Coins;
        double price = kaveh.GetUpgradeWithMultiplier(10).Coins;
        for (int i = 0; i < 9; i++)
            Game.Run("click UIHeroButton#0.UpgradeHero");
        Assert.Equal(10, kaveh.Level);
        Assert.Equal(coins - price, Player.Coins.Coins, 6);
        double dps = kaveh.DPS;
        coins = Player.Coins.Coins;
        Game.Run("click UIHeroButton#0.AbilityUnlock");
        Assert.Equal(HeroAbilityState.Purchased, kaveh.Abilities[0].State);
        Assert.Equal(coins - kaveh.GetUpgradePrice(10) * 5, Player.Coins.Coins, 6);
        Assert.Equal(dps * 1.5, kaveh.DPS, 6);

        // Walking to his enemy, he waits for one enemy's death at a time.
        var killed = typeof(Enemy).GetField("OnKilled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Assert.InRange(EnemyManager.GetEnemies().Sum(e => ((System.Delegate)killed.GetValue(e))?.GetInvocationList().Count(h => h.Target == kaveh) ?? 0), 0, 1);

        // The melee hero walks to an enemy and hits it; the range hero shoots.
        int hits = 0;
        Singleton<EnemyManager>.Instance.OnAttacksHit += list => hits += list.Count(a => a.AttackerType == AttackerType.Hero);
        var place = kaveh.transform.position;
        Assert.True(EngineLoop.WaitFor(() => hits > 0, 10f), "the melee hero hit nothing");
        Assert.NotEqual(place, kaveh.transform.position);
        Game.Run("click UIHeroButton#1.BuyBtn");
        Assert.True(saam.Contracted);
        var pool = saam.GetComponentInChildren<BulletPool>();
        Assert.True(EngineLoop.WaitFor(() => Enumerable.Range(0, pool.transform.childCount).Any(i => pool.transform.GetChild(i).gameObject.activeSelf), 10f), "the range hero shot nothing");
    }

    [Fact]
    public void AKilledHeroComesBackForGemsOrAfterItsTimer()
    {
        Game.Start();
        var kaveh = Singleton<GameManager>.Instance.Heroes[0];
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5", "click UIManager.WindowSelect 1", "click UIHeroButton#0.BuyBtn");
        var card = Card(kaveh);

        kaveh.Die();
        // Job 28: the phone is to tell when he is back, unless he is bought back first.
        var revive = Pushwoosh.Instance.LocalNotifications.Last();
        Assert.Contains("کاوه", revive.Message);
        Assert.InRange(revive.Seconds, kaveh.TotalDeathDuration - 2, kaveh.TotalDeathDuration);
        Game.Run("wait 1");
        Assert.Equal(HeroState.Killed, kaveh.State);
        Assert.False(kaveh.gameObject.activeSelf);
        Assert.True(card.Die.activeSelf && card.Reborn.activeSelf);
        // 144 s per level: 30 * log10(144 / 60) gems.
        Assert.Equal("11", card.RebornPrice.text);

        // Without gems he stays dead; with them he is back at once.
        Game.Run("click UIHeroButton#0.RebornButton");
        Assert.Equal(HeroState.Killed, kaveh.State);
        Game.Run("click DevelopModeScripts.AddGem", "wait 5", "click UIHeroButton#0.RebornButton");
        Assert.True(kaveh.Contracted && kaveh.gameObject.activeSelf);
        Assert.Equal(89, Player.Gems.Gems);
        Assert.False(card.Die.activeSelf);
        Assert.DoesNotContain(Pushwoosh.Instance.LocalNotifications, n => n.Id == revive.Id);

        // A revive-time bonus of 97% leaves a 4 s timer, after which he comes back by himself.
        StatManager.AddStat(this, BonusCategory.ArtifactReviveTimeBonus, 97);
        kaveh.Die();
        Assert.Equal(HeroState.Killed, kaveh.State);
        Assert.True(EngineLoop.WaitFor(() => kaveh.Contracted, 10f), "the hero did not come back");
        Assert.True(kaveh.gameObject.activeSelf);
        Assert.False(card.Die.activeSelf);
        Assert.Equal(89, Player.Gems.Gems);
    }
}
