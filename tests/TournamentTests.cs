/*
 * Plays a tournament through every step and checks that a player with no prestige is refused. The
 * steps are registering in the server's event, a prestige, naming the player, joining, waiting out
 * the countdown and claiming the rank reward. The first test depends on its order: the prestige
 * must finish before Register is pressed, and the default name must be changed before joining
 * succeeds. The second test switches the process time zone to show that the remaining time still
 * follows the server's deadline, and restores the variable whatever the outcome.
 */
using System;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 18: the tournament from the login's list to its rank reward, and the refusal without a prestige.
/// </summary>
public class TournamentTests
{
    [Fact]
    public void TournamentJoinedAfterPrestigeCountsDownAndPaysItsRankOnce()
    {
        Game.Start();
        Assert.Equal("نبرد", Game.Text("RightBar/TounomentState"));
        // In the server's event, the rank the tournament ends with scores.
        Game.Run("click UIMailBox.CloseWindow", "click EventManager.EventIconClicked", "click EventManager.OnEventRegistrationButtonClicked");
        // Registration completes asynchronously, so the poll waits up to 5 s for the flag before
        // the question window is confirmed.
        Assert.True(EngineLoop.WaitFor(() => EventManager.IsPlayerRegistered, 5f));
        Game.Run("click UIQuestionWindow.Ok", "click UIPrestigeWindow.OpenWindow", "click UIPrestigeWindow.PrestigeButton", "click UIQuestionWindow.Ok");
        // The prestige reloads the game; all three conditions are awaited together so the next
        // clicks do not land in the middle of the reload.
        Assert.True(EngineLoop.WaitFor(() => Statistic.GetValueInt(StatisticType.TotalPerestige) == 1 && SceneBuilder.InGame && !Prestige.InProgress, 30f));

        // The default name opens the name window instead.
        Game.Run("click UIRightBar.OpenTournomentWindow");
        Assert.Equal("مسابقه مرحله", Game.Text("Tournament/Title"));
        Game.Run("click UITounomentWindow.Register");
        // While the name is still the default, Register opens the name window instead of joining,
        // so the test submits a name and presses Register again.
        Assert.True(Singleton<UIManager>.Instance.UserNameChange.gameObject.activeSelf);
        Game.Run("click UIUserNameChange.Submit Rostam", "click UIRightBar.OpenTournomentWindow", "click UITounomentWindow.Register");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("PrestigeTournament/AllRelic") != null, 5f));
        Game.Run("click UIPrestigeTournoment.PrestigeButton");
        Assert.True(EngineLoop.WaitFor(() => Tournaments.Current != null && SceneBuilder.InGame, 30f));
        // The end-of-tournament local notification must be scheduled more than 10 and at most 15
        // seconds ahead.
        Assert.Contains(Pushwoosh.Instance.LocalNotifications, n => n.Message.StartsWith("مسابقه به پایان رسید") && n.Seconds > 10 && n.Seconds <= 15);

        Game.Run("click UIRightBar.OpenTournomentWindow");
        // The new player is alone on the board, so row 0 must carry the submitted name at stage 1.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("TournamentLeaderBoard/Rows/Line(Clone)#0/Name") == "Rostam", 5f));
        Assert.Equal("مرحله 1", Game.Text("TournamentLeaderBoard/Rows/Line(Clone)#0/Stage"));

        // The time is up: the claim pays rank 1's row and the gold medal avatar.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("RightBar/TounomentState") == "تمام شد", 25f));
        // Balances are taken before the claim so the reward can be checked as a difference.
        int gems = Player.Gems.Gems, potions = Player.Potions.Potions;
        // Pressed twice before the standings come: claimed once.
        var window = Singleton<UIManager>.Instance.UiTornomentWindow;
        // Two Claim calls back to back, before the standings arrive, must still pay only once; the
        // balance checks below would catch a double payment.
        window.Claim();
        window.Claim();
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "امتیاز مسابقه شما ثبت شد.", 5f));
        Game.Run("click UIQuestionWindow.Ok", "wait 3");
        // Rank 1 adds 300 gems, 3 potions and 30 tournament points, and it unlocks the gold medal
        // avatar.
        Assert.Equal(gems + 300, Player.Gems.Gems);
        Assert.Equal(potions + 3, Player.Potions.Potions);
        Assert.Equal(30, Player.TournomentPoint.TournamentPoint);
        Assert.False(Singleton<AvatarManager>.Instance.Avatars.First(a => a.ConditionType == AvatarClaimConditionsType.GoldMedal).Islocked());
        Assert.Equal("100", Game.Text("RightBarEvent/Status"));
        // Once claimed, no further claim is open and no next tournament is listed.
        Assert.False(Tournaments.ClaimAvailable);
        Assert.Null(Tournaments.Next);
    }

    [Fact]
    public void TournamentIsRefusedWithoutAPrestige()
    {
        // A phone in Tehran counts down to the server's deadline all the same.
        string zone = Environment.GetEnvironmentVariable("TZ");
        // ClearCachedData makes TimeZoneInfo read the changed TZ; without it the local zone cached
        // earlier in the process would still be used.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tehran");
        TimeZoneInfo.ClearCachedData();
        try
        {
            Game.Start();
            Game.Run("click UIMailBox.CloseWindow", "click UIRightBar.OpenTournomentWindow", "wait 1");
            // Whole hours to the deadline, truncated; the displayed hour field is accepted as this
            // value or one more.
            int hours = (int)(Tournaments.Next.Deadline - DateTime.UtcNow).TotalHours;
            Assert.InRange(int.Parse(Game.Text("Tournament/RemainingTime").Split(':')[0]), hours, hours + 1);
            Game.Run("click UITounomentWindow.Register", "wait 1");
            // Without a prestige, Register only shows the refusal message: no current tournament
            // starts and the next one stays listed.
            Assert.Equal("برای شرکت در مسابقات حداقل یکبار باید رستگار شوید.", Game.Text("Question/QuesestionText"));
            Assert.Null(Tournaments.Current);
            Assert.NotNull(Tournaments.Next);
        }
        finally
        {
            // Restores the previous TZ (setting null removes it when it was unset) and clears the
            // cache again, so later tests see the machine's zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
