using UnityEngine;
using Xunit;

/// <summary>
/// Job 30: dialogs, and the back key that asks before quitting.
/// </summary>
public class DialogTests
{
    [Fact]
    public void BackKeyAsksThenOkSavesAndQuits()
    {
        string phone = Game.Start();
        Game.Run("click DevelopModeScripts.AddGem", "wait 1.5", "back");
        Assert.Equal("ایا میخواهید از بازی خارج شوید؟", Game.Text("Question/QuesestionText"));
        Assert.False(EngineLoop.QuitRequested);
        Game.Run("click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.QuitRequested);

        Game.Launch(phone);
        Assert.Equal(100, Player.Gems.Gems);
    }
}
