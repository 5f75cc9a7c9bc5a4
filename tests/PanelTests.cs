/*
 * Drives the running game through Game.Run scripts of clicks, taps, waits and focus changes, then
 * reads labels through Game.Text and live objects to check the statistics window, the in-game test
 * cases, the developer panel and its cheats, the server-side history and player deletion, ghost
 * mode and the credits window. Each test begins with its own Game.Start. Inside a test the order
 * of steps matters, because later asserts read what earlier clicks left behind. A null from
 * Game.Text is taken as the sign that a label is not shown.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 29, 31, 32, 34 and 35: the statistics window, the in-game test cases, the developer panel,
/// ghost mode and the credits window.
/// </summary>
public class PanelTests
{
    [Fact]
    public void StatisticsWindowShowsWhatPlayGrew()
    {
        Game.Start();
        // Credit first, and a wait so it lands before the hero window is used. Then the first hero
        // is bought and upgraded once, which is where the TotalHeroLevel of 2 comes from.
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5", "click UIManager.WindowSelect 1", "click UIHeroButton#0.BuyBtn", "click UIHeroButton#0.UpgradeHero");
        // Sixty taps give the TotalHit of 60. The statistics window is opened only after a focus
        // loss and return.
        Game.Run("tap 60", "wait 5", "focus off", "focus on", "click UiStatistic.OpenWindow");
        Assert.Equal("60", Game.Text("Statistic/TotalHit"));
        // Hero levels, the critical chance in percent, the critical and stage-gold multipliers.
        Assert.Equal(new[] { "2", "3", "3", "1" }, new[] { "TotalHeroLevel", "CriticalChance", "CriticalMultyplier", "TotalGoldMultiplier" }.Select(s => Game.Text("Statistic/" + s)));
        // The number of waves killed depends on the damage dealt, so only a floor of one is
        // checked.
        Assert.True(int.Parse(Game.Text("Statistic/TotalWaveKill")) >= 1);
        // This is the fresh phone's first launch, so the launch count reads 1.
        Assert.Equal("1", Game.Text("Statistic/AppLunched"));
        // Only a nonzero digit is required, because the play time's format is not pinned down
        // here.
        Assert.Matches("[1-9]", Game.Text("Statistic/PlayTime"));
    }

    [Fact]
    public void TestCasesRunOnTheLiveGameAndFinishOrStop()
    {
        Game.Start();
        // Kept before the runs so that ActiveTestCase can be read after each of them.
        var tests = Object.FindObjectOfType<TestManager>();
        // All three cases finish within this run: no case is left active, the first two heroes end
        // up contracted and the second perk is active.
        Game.Run("click TestManager.StartTest TestMeleeHeroes", "click TestManager.StartTest TestRangeHeroes", "click TestManager.StartTest TestPerks");
        Assert.Null(tests.ActiveTestCase);
        Assert.Equal(HeroState.Contracted, GameManager.Instance.Heroes[0].State);
        Assert.Equal(HeroState.Contracted, GameManager.Instance.Heroes[1].State);
        Assert.True(PerkManager.Perks[1].IsActive);

        // The ability case is still active at 29 s and gone by 31 s, which places its end between
        // those two waits.
        Game.Run("click TestManager.StartTest TestKamandaranAbility", "wait 29");
        Assert.NotNull(tests.ActiveTestCase);
        Game.Run("wait 2");
        Assert.Null(tests.ActiveTestCase);

        // It upgrades Arash until it is stopped, and not after.
        int level = Arash.Instance.Level;
        // Two seconds of this case must raise Arash's level above the level read before it.
        Game.Run("click TestManager.StartTest TestArashAttackAndUpgrade", "wait 2");
        Assert.True(Arash.Instance.Level > level);
        Game.Run("click TestManager.StopActiveTest");
        Assert.Null(tests.ActiveTestCase);
        level = Arash.Instance.Level;
        // Fresh credit and four seconds of play would pay for more upgrades. An unchanged level
        // therefore shows that the stopped case no longer acts.
        Game.Run("click DevelopModeScripts.AddCredit", "wait 4");
        Assert.Equal(level, Arash.Instance.Level);

        // The template case does not end on its own within a second, so StopActiveTest is what
        // clears it.
        Game.Run("click TestManager.StartTest TestTemplate", "wait 1");
        Assert.NotNull(tests.ActiveTestCase);
        Game.Run("click TestManager.StopActiveTest");
        Assert.Null(tests.ActiveTestCase);

        // The prestige case ends in a reloaded game with relics granted and the stage back at 1.
        // The wait allows for the scene to load again.
        Game.Run("click TestManager.StartTest TestPrestige", "wait 10");
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame && Player.Relics.Relics > 0, 30f));
        Assert.Equal(1, GameManager.CurrentStage.Level);
    }

    [Fact]
    public void DeveloperPanelShowsFpsAndItsCheatButtonsWork()
    {
        Game.Start();
        Game.Run("wait 3");
        // The expected text ties the panel to a frame time of 1000 / 30 = 33.3 ms.
        Assert.Equal("33.3 ms (30 fps)", Game.Text("DevelopMode/Panel/Fps"));
        Assert.Equal("1080:1920", Game.Text("DevelopMode/Panel/Resolution"));
        Assert.Equal("Stage Gold 4", Game.Text("DevelopMode/Panel/StageGold"));
        // The collection taken here is asserted empty after all the cheat clicks below.
        var errors = Game.Errors();

        // Skipped mid-step: the step goes and no sequence starts later.
        Game.Run("click DevelopModeScripts.SkipTutorial");
        Assert.Null(Game.Text("Tutorial/Panel/Explanation"));
        // Perk charges, the health-bar toggle and the wave's health are read before the cheats, so
        // each cheat can be checked as a change.
        var perks = PerkManager.Perks.Select(p => p.ChargeCount).ToArray();
        bool bars = Enemy.HealthBarVisible;
        int health = int.Parse(Game.Text("WaveHealthText"));
        Game.Run("click DevelopModeScripts.DealDamage", "click DevelopModeScripts.AddCredit", "click DevelopModeScripts.AddGem",
            "click DevelopModeScripts.AddPotion", "click DevelopModeScripts.AddRelic", "click DevelopModeScripts.AddTournamentPoint",
            "click DevelopModeScripts.AddPerkCount", "click DevelopModeScripts.HealthBar", "click DevelopModeScripts.OpenDebugPanel",
            "click DevelopModeScripts.ShowStats", "click DevelopModeScripts.ProfilerData", "wait 4");
        // The coins get only a floor, since play can add gold. The other currencies are checked
        // exactly.
        Assert.True(int.Parse(Game.Text("WaveHealthText")) < health);
        Assert.True(Player.Coins.Coins >= 4000);
        Assert.Equal(100, Player.Gems.Gems);
        Assert.Equal(5, Player.Potions.Potions);
        Assert.Equal(100, Player.Relics.Relics);
        Assert.Equal(100, Player.TournomentPoint.TournamentPoint);
        // The counts are compared element by element: every perk must have exactly one charge more
        // than before.
        Assert.Equal(perks.Select(c => c + 1), PerkManager.Perks.Select(p => p.ChargeCount));
        Assert.NotEqual(bars, Enemy.HealthBarVisible);
        Assert.True(Object.FindObjectOfType<DevelopModeScripts>().GetComponent<Animator>().GetBool("Press"));
        // Four seconds after the skip, no other tutorial step has appeared.
        Assert.Null(Game.Text("Tutorial/Panel/Explanation"));

        // Samples taken after the profiler data was sent go to the next report.
        Dreams.ProfileSample report = null;
        Dreams.Profiler.BeginSample("after");
        Dreams.Profiler.EndSample();
        // report is read straight after RequestData, so the callback is expected to have run by
        // the time RequestData returns.
        Dreams.Profiler.RequestData(root => report = root);
        Assert.Equal("after", Assert.Single(report.Children).Name);

        Game.Run("click DevelopModeScripts.CallFairy");
        // CallFairy must leave a video window in the scene.
        Assert.NotNull(Object.FindObjectOfType<UIVideoWindow>());
        Assert.Empty(errors);
    }

    [Fact]
    public void ClearHistoryAndDeletePlayerAskThenTheServerAnswers()
    {
        Game.Start();
        Game.Run("click DevelopModeScripts.ClearPlayerHistory");
        // The first click only asks the question. Nothing is sent until the question's Ok is
        // pressed.
        Assert.Equal("آیا می‌خواهید سابقه بازیکن را پاک کنید؟", Game.Text("Question/QuesestionText"));
        Game.Run("click UIQuestionWindow.Ok");
        // The server's answer replaces the question text, so the test polls for that exact message
        // for up to 10 s.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "سابقه بازیکن از سرور پاک شد.", 10f));

        // Ok closes the history answer. DeletePlayer then asks, and its Ok sends the delete.
        Game.Run("click UIQuestionWindow.Ok", "click DevelopModeScripts.DeletePlayer", "click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "بازیکن از سرور پاک شد.", 10f));
        // Gone from the server: a second delete is refused.
        Game.Run("click UIQuestionWindow.Ok", "click DevelopModeScripts.DeletePlayer", "click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Question/QuesestionText") == "بازیکن برای پاک شدن مجاز نیست.", 10f));
    }

    [Fact]
    public void GhostModeDoesNotTakeAnotherPlayersSaveOutsideTheEditor()
    {
        // A player with an online save.
        Game.Start();
        // The first player's id is the one that ghost mode will later try to take over.
        int ghost = Player.ID;
        // A focus loss after the gem cheat saves this player with 100 gems.
        Game.Run("click DevelopModeScripts.AddGem", "focus off", "wait 1", "quit");

        // The new phone is booted once so that its prefs exist. The comic and intro flags are then
        // set and saved, and the phone is booted again.
        string phone = Game.NewPhone();
        SceneBuilder.Boot(phone);
        PlayerPrefs.SetInt("HasShownComic", 1);
        PlayerPrefs.SetInt("Intro", 1);
        PlayerPrefs.Save();
        SceneBuilder.Boot(phone);
        // The builder is wrapped rather than replaced, so every scene still gets built, and the
        // ghost id is set just after Loading is built.
        var build = EngineLoop.SceneBuilder;
        EngineLoop.SceneBuilder = scene =>
        {
            build(scene);
            // As the editor's GhostMode fields would set it.
            if (scene == "Loading")
                GhostMode.mPlayerID = ghost;
        };
        // Outside the editor, the ghost id must not be used: the new player keeps an id of its own
        // and has none of the 100 gems.
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame, 60f));
        Assert.NotEqual(ghost, Player.ID);
        Assert.Equal(0, Player.Gems.Gems);
    }

    [Fact]
    public void CreditsOpenAtTheTopScrollUpHoldWhileDraggedAndClose()
    {
        Game.Start();
        // Opened near 0, the content has moved into the range of 100 to 110 after two seconds,
        // which is about 50 units a second.
        Game.Run("click UICast.OpenWindow", "wait 2");
        var cast = Object.FindObjectOfType<UICast>();
        float y = cast.Content.anchoredPosition.y;
        Assert.InRange(y, 100, 110);
        // While a drag is held the scroll pauses, so a one-second wait leaves the position exactly
        // where it was.
        Game.Run("click UICast.BeginDrag", "wait 1");
        Assert.Equal(y, cast.Content.anchoredPosition.y);
        // Once the drag is released the scroll resumes: more than 45 units in one second, close to
        // the rate that carried it past 100 in two.
        Game.Run("click UICast.EndDrag", "wait 1");
        Assert.True(cast.Content.anchoredPosition.y > y + 45);

        // Closing deactivates the same object rather than destroying it, so the cast reference
        // stays usable. Reopening puts the content back near the top.
        Game.Run("click UICast.CloseWindow");
        Assert.False(cast.gameObject.activeSelf);
        Game.Run("click UICast.OpenWindow");
        Assert.True(cast.gameObject.activeSelf);
        Assert.True(cast.Content.anchoredPosition.y < 5);
    }
}
