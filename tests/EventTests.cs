using System;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 19 and 20: the server's event and the special event, each from joining to its end. The
/// server stand-in runs each player's event for 45 seconds from the player's registration.
/// </summary>
public class EventTests
{
    [Fact]
    public void EventIsJoinedListsScoresTakesOnePrizeRequestThenFinishes()
    {
        Game.Start();
        Game.Run("click UIMailBox.CloseWindow", "click EventManager.EventIconClicked");
        Assert.Equal("رویداد آزمایشی", Game.Text("EventRegistrationForm/Title"));
        Game.Run("click EventManager.OnEventRegistrationButtonClicked");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "به رویداد آزمایشی خوش آمدید!", 5f));

        // In progress: the score list, then the prize of score 0, asked for once.
        Game.Run("click UIQuestionWindow.Ok", "click EventManager.EventIconClicked");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("EventInProgressForm/Score") == "0", 5f));
        // Its conditions open scrolled to the top.
        var content = Singleton<UIManager>.Instance.gameObject.GetComponentsInChildren<UIEventConditionTable>(true).Single().ParentLayout.GetComponent<RectTransform>();
        content.anchoredPosition = new Vector2(0, 120);
        Game.Run("click UIEventConditionTable.OpenWindow", "wait 0.1");
        Assert.Equal(0, content.anchoredPosition.y);
        Game.Run("click UIEventConditionTable.CloseWindow");
        Game.Run("click UIEventPrize#1.onClick", "click UIEventPrizeDetails.Click", "click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText")?.StartsWith("تبریک!") == true, 5f));
        Game.Run("click UIQuestionWindow.Ok");
        Assert.Equal(2, EventManager.Data.RequestedPrizedID);
        Game.Run("click UIEventPrizeDetails.Click", "click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "شما قبلا برای این رویداد درخواست جایزه داده اید", 5f));

        // Once it has finished, the icon opens the finished form.
        Game.Run("click UIQuestionWindow.Ok", "click UIEventInProgressForm.CloseWindow");
        Assert.True(EngineLoop.WaitFor(() => !EventManager.IsEventInProgress, 60f));
        Game.Run("click EventManager.EventIconClicked");
        Assert.Equal("رویداد آزمایشی", Game.Text("EventFinishedForm/EventTitle"));
    }

    [Fact]
    public void EventRegistrationIsRefusedWith401ToABannedPhone()
    {
        Game.Start("banned-phone");
        Game.Run("click EventManager.EventIconClicked", "click EventManager.OnEventRegistrationButtonClicked");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "شما مجاز به شرکت در رویداد نیستید", 5f));
        Assert.False(EventManager.IsPlayerRegistered);
    }

    [Fact]
    public void SpecialEventIsJoinedScoresSharesRanksThenPaysItsRankPrize()
    {
        Game.Start();
        var manager = Singleton<SpecialEventManager>.Instance;
        Game.Run("click UIMailBox.CloseWindow", "click UIRightBar.OpenEventWindow", "wait 1");
        Assert.Equal("در رویداد شرکت کنید", Game.Text("SpecialEvent/StateText"));
        Game.Run("click UIEventWindow.Join");
        Assert.True(EngineLoop.WaitFor(() => manager.StateOfEvent == EventState.Registered, 5f));

        // Hiring a hero scores 3, and so does a share.
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5", "click UIManager.WindowSelect 1", "click UIHeroButton#0.BuyBtn", "click UIEventWindow.Share");
        Assert.Equal("6", Game.Text("SpecialEvent/ScoreText"));
        Assert.Contains(AndroidDevice.Shares, s => s.File == "SocialSharing.jpg");
        Game.Run("focus off", "focus on", "click UIEventWindow.Rankings");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("SpecialEvent/PlayerLine/Stage") == "امتیاز 6", 5f));
        Assert.Equal("1", Game.Text("SpecialEvent/PlayerLine/Position"));

        // Over: rank 1 takes 500 gems, 5 potions and the code of the first prize.
        Assert.True(EngineLoop.WaitFor(() => manager.StateOfEvent == EventState.FinishedNotClaimed, 60f));
        int gems = Player.Gems.Gems, potions = Player.Potions.Potions;
        // Pressed twice before the rankings come: paid once.
        var window = Singleton<UIManager>.Instance.EventWindow;
        window.Claim();
        window.Claim();
        Assert.True(EngineLoop.WaitFor(() => Game.Text("EventGift/CodeText") != null, 5f));
        Assert.Equal("يک دستگاه پلي استيشن 4", Game.Text("EventGift/PrizeText"));
        Assert.Equal(5, manager.Code.Length);
        Game.Run("wait 3");
        Assert.Equal(gems + 500, Player.Gems.Gems);
        Assert.Equal(potions + 5, Player.Potions.Potions);
        Assert.Equal(EventState.ClaimedAndFinished, manager.StateOfEvent);
    }
}
