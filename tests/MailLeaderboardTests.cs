/*
 * Checks the mailbox that the login fills and the global leaderboard, through clicks and the
 * visible texts. Act opens the mailbox, picks a message by its title, checks the button label and
 * presses it. The tests then read AndroidDevice.Intents, Messages.All and the gem and perk totals
 * for the effect. The leaderboard tests wait for the rows to arrive and check the ban and
 * no-connection messages.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 23 and 26: the mailbox the login fills, and the global leaderboard.
/// </summary>
public class MailLeaderboardTests
{
    /// <summary>
    /// Opens the message of that title, checks its button's label, and presses the button.
    /// </summary>
    static void Act(string title, string button)
    {
        Game.Run("click UIManager.OpenMailbox");
        // Single fails if no message, or more than one, has that title.
        Object.FindObjectsOfType<UIMessageItem>().Single(m => m.Title.text == title).OnClick();
        Assert.Equal(button, Game.Text("MailBox/ButtonText"));
        Game.Run("click UIMailBox.ButtonClick");
    }

    [Fact]
    public void MailboxShowsServerMessagesMarksThemSeenAndActsOnThem()
    {
        string phone = Game.Start();
        Game.Run("wait 1");
        var ui = Singleton<UIManager>.Instance;
        // The unseen important gift opens by itself; the rest keep the new-mail mark on.
        Assert.Equal("یک هدیه برای شما", Game.Text("MailBox/MsgText"));
        // The login delivers five messages.
        Assert.Equal(5, Messages.All.Count);
        Assert.True(ui.MailBoxNotification.activeSelf);
        int gems = Player.Gems.Gems;
        Game.Run("click UIMailBox.ButtonClick", "wait 3");
        // The gift pays 50 gems and one MoneyRain charge.
        Assert.Equal(gems + 50, Player.Gems.Gems);
        Assert.Equal(1, PerkManager.GetPerk(Perks.MoneyRain).ChargeCount);

        Act("کانال", "نمایش");
        // Each message's action is read as the last intent recorded: its action and its data.
        Assert.Equal(("android.intent.action.VIEW", "https://t.me/"), AndroidDevice.Intents.Last());
        Act("پشتیبانی", "تماس");
        Assert.Equal(("android.intent.action.DIAL", "tel:+982100000000"), AndroidDevice.Intents.Last());
        Act("نظر", "نمایش");
        Assert.Equal(("android.intent.action.EDIT", "mailto:support@example.com"), AndroidDevice.Intents.Last());
        // The new-mail mark stays while one message is still unseen.
        Assert.True(ui.MailBoxNotification.activeSelf);
        Act("خوش آمدید", "خب");
        Assert.False(ui.MailBoxNotification.activeSelf);
        Assert.All(Messages.All.Values, m => Assert.True(m.IsSeen));

        // With all seen, the next launch opens none; its button, with no message open, closes the box.
        Game.Run("focus off");
        // The relaunch on the same phone keeps the seen flags, so no message opens by itself.
        Game.Launch(phone);
        Game.Run("click UIManager.OpenMailbox", "click UIMailBox.ButtonClick");
        Assert.False(Singleton<UIManager>.Instance.MailBoxWindow.gameObject.activeSelf);
    }

    [Fact]
    public void GlobalLeaderBoardShowsTheTopRowsAndThePlayersRank()
    {
        Game.Start();
        // The mailbox that opens by itself at start is closed before the leaderboard opens.
        Game.Run("click UIMailBox.CloseWindow", "focus off", "focus on", "click UIManager.OpenLeaderBoard");
        // Rows arrive later, so this waits for the player's line to appear.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("LeaderBoard/PlayerLine/Position") != null, 5f));
        Assert.Equal("1", Game.Text("LeaderBoard/Rows/Line(Clone)#0/Position"));
        // Parsing fails the test if the player's position is not a number.
        Assert.True(int.Parse(Game.Text("LeaderBoard/PlayerLine/Position")) > 0);
        Assert.Equal("Player", Game.Text("LeaderBoard/PlayerLine/Name"));
        Assert.Null(Game.Text("LeaderBoard/Message"));
    }

    [Fact]
    public void LeaderBoardSaysABanAndNoConnection()
    {
        // This device id is refused by the server.
        Game.Start("banned-phone");
        Game.Run("click UIMailBox.CloseWindow", "click UIManager.OpenLeaderBoard");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "شما از مشاهده این قسمت محروم هستید", 5f));

        Game.Run("click UIQuestionWindow.Ok", "click UIGlobalLeaderBoard.CloseWindow");
        // Reachability is set before opening, so the offline message is checked at once without a
        // wait.
        Application.internetReachability = NetworkReachability.NotReachable;
        Game.Run("click UIManager.OpenLeaderBoard");
        Assert.Equal("برای دیدن رتبه ها باید به اینترنت متصل باشید", Game.Text("LeaderBoard/Message"));
    }
}
