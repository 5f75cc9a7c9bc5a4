using Xunit;

/// <summary>
/// Job 27: the tutorial's sequences start when their chance comes, advance step by step and finish.
/// </summary>
public class TutorialTests
{
    static string Shown
    {
        get { return Game.Text("Tutorial/Panel/Explanation"); }
    }

    [Fact]
    public void NewPlayersSequencesAdvanceOnTapButtonAndTimeAndAreNotShownAgain()
    {
        string phone = Game.Start();
        Assert.Equal("برای تیراندازی روی صفحه بزنید", Shown);
        // A touch counts once: the step ends on the third.
        Game.Run("tap 2");
        Assert.NotNull(Shown);
        Game.Run("tap");
        Assert.Null(Shown);

        // Coins for an upgrade: one sequence at a time, though a hero is affordable too.
        Game.Run("click DevelopModeScripts.AddCredit", "wait 4");
        Assert.Equal("آرش را ارتقا دهید", Shown);
        Assert.Equal("1", Game.Text("Tutorial/Panel/Step"));
        Game.Run("click UIManager.WindowSelect 0");
        Assert.Equal("روی ارتقا بزنید", Shown);
        Assert.Equal("2", Game.Text("Tutorial/Panel/Step"));
        Game.Run("click UIArashWindow.UpgradeArash");
        Assert.Null(Shown);

        // The fairy waits until the player reaches the heroes.
        Assert.False(Fairy.Instance.FlightPass);
        Game.Run("click DevelopModeScripts.AddCredit", "wait 4");
        Assert.Equal("یک قهرمان بخرید", Shown);
        Assert.True(Fairy.Instance.FlightPass);
        Game.Run("click UIManager.WindowSelect 1");
        Assert.Equal("قهرمانان خودشان می جنگند", Shown);
        Game.Run("wait 2");
        Assert.NotNull(Shown);
        Game.Run("wait 1.5");
        Assert.Null(Shown);
        Assert.Equal(SequenceState.Finished, TutorialManager.Instance.GetSequence(TutorialSequences.BuyAHero).State);

        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("tap 3", "click DevelopModeScripts.AddCredit", "wait 4");
        Assert.Null(Shown);
        Assert.Equal(SequenceState.Finished, TutorialManager.Instance.GetSequence(TutorialSequences.Shooting).State);
    }

    [Fact]
    public void SkippedBetweenSequencesNoneStartsLater()
    {
        Game.Start();
        Game.Run("tap 3", "click DevelopModeScripts.SkipTutorial", "click DevelopModeScripts.AddCredit", "wait 4");
        Assert.Null(Shown);
    }
}
