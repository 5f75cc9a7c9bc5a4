using System.Linq;
using Xunit;

/// <summary>
/// Job 28: notifications go through Notification to the Pushwoosher backend. The tournament ones
/// come with the tournament registration (TournamentTests).
/// </summary>
public class NotificationTests
{
    [Fact]
    public void AwayNotificationsAreScheduledOnceEachStartAndHeroReviveOnesUntilTheHeroRevives()
    {
        string phone = Game.Start();
        var scheduled = Pushwoosh.Instance.LocalNotifications;
        // Three days and a week away; each start replaces the last start's pair.
        for (int launch = 0; launch < 2; launch++)
        {
            Assert.Single(scheduled, n => n.Seconds > 259100 && n.Seconds <= 259200);
            Assert.Single(scheduled, n => n.Seconds > 604700 && n.Seconds <= 604800);
            if (launch == 0)
            {
                Game.Run("quit");
                Game.Launch(phone);
            }
        }

        Game.Run("click DevelopModeScripts.AddCredit", "wait 4", "click UIHeroButton.BuyBtn");
        var kaveh = GameManager.Instance.Heroes[0];
        Assert.Equal(HeroState.Contracted, kaveh.State);
        kaveh.Die();
        var revive = scheduled.Single(n => n.Message.Contains("کاوه"));
        Assert.InRange(revive.Seconds, kaveh.TotalDeathDuration - 2, kaveh.TotalDeathDuration);

        Game.Run("click DevelopModeScripts.AddGem", "wait 1.5", "click UIHeroButton.RebornButton");
        Assert.Equal(HeroState.Contracted, kaveh.State);
        Assert.DoesNotContain(scheduled, n => n.Message.Contains("کاوه"));
    }
}
