using System.Linq;
using Xunit;

/// <summary>
/// Job 28: notifications go through Notification to the Pushwoosher backend. The tournament ones
/// come with the tournament registration (TournamentTests), the hero-revive ones with a hero's
/// death (HeroTests).
/// </summary>
public class NotificationTests
{
    [Fact]
    public void AwayNotificationsAreScheduledOnceEachStart()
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
    }
}
