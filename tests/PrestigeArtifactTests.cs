/*
 * Plays the prestige and artifact flows in the running game and checks the relic, stage and gem
 * numbers they produce. The Prestige helper confirms a prestige and waits for a new GameManager in
 * a loaded MainGame, so its callers can read the rebuilt scene straight after it. Some tests
 * rewrite save files on disk, or the save tree, between launches to set up the stage, potions,
 * file dates or owned artifacts. They then relaunch the same phone so that its start loads those
 * saves. The expected relic amounts are traced from prices and formulas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 13 (prestige) and job 14 (artifacts), through the start's scene code.
/// </summary>
public class PrestigeArtifactTests
{
    /// <summary>
    /// Confirms the prestige and plays until MainGame is loaded again.
    /// </summary>
    static void Prestige()
    {
        // The current GameManager is kept because InGame is already true before the prestige. Only
        // a different GameManager object proves that the scene was loaded again.
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        Game.Run("click UIPrestigeWindow.PrestigeButton", "click UIQuestionWindow.Ok");
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame && UnityEngine.Object.FindObjectOfType<GameManager>() != game, 30f), "MainGame was not loaded again");
    }

    [Fact]
    public void PrestigeGrantsRelicsAndStartsAgainAtStageOne()
    {
        Game.Start();
        // Stage 150 gives (150 / 15 - 5) ^ 1.7 = 5 ^ 1.7, which is about 15.4 and is shown as 15.
        GameManager.CurrentStage.ForceLevelForTesting(150);
        // A hero dead at the prestige is not brought back, and the cards of a window seen are let go.
        Game.Run("click DevelopModeScripts.AddCredit", "wait 5", "click UIManager.WindowSelect 1", "click UIHeroButton#0.BuyBtn",
            "click UIAchivmentWindow.OpenWindow");
        // The hero's death schedules its revive notification. It is taken as the last one
        // scheduled, so its id can be looked for after the prestige.
        Singleton<GameManager>.Instance.Heroes[0].Die();
        var revive = Pushwoosh.Instance.LocalNotifications.Last();
        Game.Run("click UIPrestigeWindow.OpenWindow");
        // The total appears only once the server's fraud check has answered. Nothing cuts it on
        // this fresh phone, so the full 15 is shown.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Prestige/AllRelic") != null, 10f), "no answer from the fraud check");
        Assert.Equal("15", Game.Text("Prestige/AllRelic"));

        Prestige();
        // The rebuilt scene shows the 15 granted relics and stage 1, and the prestige-count
        // achievement has advanced once.
        Assert.Equal("15", Game.Text("RelicText"));
        Assert.Equal("1", Game.Text("StageNumberText"));
        Assert.Equal(1, AchievementManager.GetProgress(AchievementType.PrestigeCount));
        // The revive notification of the hero who was dead at the prestige must have been
        // cancelled.
        Assert.DoesNotContain(Pushwoosh.Instance.LocalNotifications, n => n.Id == revive.Id);
        foreach (var name in new[] { "OnAchievementReady", "OnAchievementRewarded" })
        {
            // The private static events are read by reflection. A handler whose target is a
            // destroyed Unity object, which compares equal to null, is a card from the old scene
            // that is still subscribed.
            var handlers = (Delegate)typeof(AchievementManager).GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(handlers.GetInvocationList(), h => h.Target is UnityEngine.Object o && o == null);
        }
    }

    [Fact]
    public void PrestigeOfflineSaysThatAConnectionIsNeeded()
    {
        Game.Start();
        // Reachability is set to none before the window opens, so the window's warning is already
        // the notice about the connection.
        Application.internetReachability = NetworkReachability.NotReachable;
        Game.Run("click UIPrestigeWindow.OpenWindow");
        Assert.StartsWith("برای رستگاری شما نیاز به اتصال", Game.Text("Prestige/WarningText"));
        // Confirming anyway brings up the message to connect, and the prestige count stays at 0.
        Game.Run("click UIPrestigeWindow.PrestigeButton", "click UIQuestionWindow.Ok");
        Assert.Equal("لطفا گوشی خود را به اینترنت متصل کنید.", Game.Text("QuesestionText"));
        Assert.Equal(0, AchievementManager.GetProgress(AchievementType.PrestigeCount));
    }

    [Fact]
    public void AClockSetBackLosesTheSaveFromTheFutureAndCutsThePrestigeRelics()
    {
        string phone = Game.Start();
        // The focus loss writes the single snapshot that the steps below copy and rename.
        Game.Run("focus off");
        // The last honest save, an hour old, is at stage 150 with a potion; the newest is dated
        // tomorrow, as a clock set back leaves it.
        string file = Directory.GetFiles(DataStore.SavePath).Single();
        // ToDictionary and ToJson turn the save into a tree of dictionaries and back. Only the
        // copy written below is edited.
        var save = File.ReadAllText(file).ToDictionary();
        var root = (Dictionary<string, object>)save["Root"];
        ((Dictionary<string, object>)root["GameManager"])["Stage"] = 150;
        ((Dictionary<string, object>)root["GameManager"])["WaveData"] = "";
        ((Dictionary<string, object>)root["Player"])["Potions"] = 1;
        // A save file is named with a version, a comma and a yyyyMMddHHmmss stamp. The edited copy
        // is stamped one hour ago, and the untouched original is renamed to one day ahead.
        File.WriteAllText(Path.Combine(DataStore.SavePath, "1.4," + DateTime.Now.AddHours(-1).ToString("yyyyMMddHHmmss") + ".data"), save.ToJson(true));
        File.Move(file, Path.Combine(DataStore.SavePath, "1.4," + DateTime.Now.AddDays(1).ToString("yyyyMMddHHmmss") + ".data"));

        // On launch the file dated in the future is dropped, leaving one file. The stage-150 save
        // is loaded and the notice about the phone's clock is shown.
        Game.Launch(phone);
        Assert.Single(Directory.GetFiles(DataStore.SavePath));
        Assert.Equal("150", Game.Text("StageNumberText"));
        Assert.Equal("شما زمان گوشی تان را دستکاری کرده اید. اطلاعات شما به ذخیره قبلی بر می گردد.", Game.Text("QuesestionText"));

        // Login told the server of the two frauds it recorded: 20% fewer relics from the stage
        // (150 / 15 - 5) ^ 1.7 = 15 and as many again for the potion.
        Game.Run("click UIPrestigeWindow.OpenWindow");
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Prestige/AllRelic") != null, 10f), "no answer from the fraud check");
        // The stage and the potion give 15 + 15 = 30 relics, and the 20% cut leaves 30 × 0.8 = 24.
        Assert.Equal(new[] { "15", "15", "-20%", "24" }, new[] { "StageLevelRelic", "PrestigePotionRelic", "PrecentText", "AllRelic" }.Select(t => Game.Text("Prestige/" + t)));
        Prestige();
        Assert.Equal("24", Game.Text("RelicText"));
        // The prestige uses up the potion.
        Assert.Equal(0, Player.Potions.Potions);
    }

    [Fact]
    public void ArtifactsAreBoughtWithRelicsUpgradedAndSalvagedForGems()
    {
        Game.Start();
        // The relic and gem cheats give 100 of each, as the developer panel test checks. Window 2
        // is the artifact window.
        Game.Run("click DevelopModeScripts.AddRelic", "click DevelopModeScripts.AddGem", "wait 3", "click UIManager.WindowSelect 2");
        double damage = Singleton<Arash>.Instance.Damage;
        // The first artifact costs 1 relic, leaving 99. Its 20% bonus must raise Arash's damage to
        // at least 1.2 times the earlier value, with a little slack for floating-point rounding.
        Game.Run("click UIArtifactWindow.NewArtifact");
        Assert.Equal("99", Game.Text("RelicText"));
        Assert.Equal("افزایش قدت کلی %20", Game.Text("AllDamageText"));
        Assert.True(Singleton<Arash>.Instance.Damage >= damage * 1.2 - 1e-6, "the artifact bonus did not reach Arash's damage");

        // The second artifact costs 4 and the first card's upgrade costs 3, so 99 - 4 - 3 = 92,
        // and that card is now at level 2.
        Game.Run("click UIArtifactWindow.NewArtifact", "click UIArtifactCard#0.Upgrade");
        Assert.Equal("92", Game.Text("RelicText"));
        Assert.Equal("2", Game.Text("ArtifactCard(Clone)#0/LevelText"));

        // Its refund is the price of the second artifact and the upgrade: 4 + 3 relics, for
        // 5 log10(7) + 35 = 39 gems.
        Game.Run("click UIArtifactCard#0.ShowInfo", "click UIArtifactInfo.Salvage", "click UIQuestionWindow.Ok", "wait 3");
        // The 7 relics come back, so 92 + 7 = 99. The gems go from 100 to 61, which is the 39
        // charged for the salvage, since 5 × log10(7) + 35 is about 39.2. One artifact is left.
        Assert.Equal("99", Game.Text("RelicText"));
        Assert.Equal("61", Game.Text("GemText"));
        Assert.Single(ArtifactManager.AvailableArtifacts);
    }

    [Fact]
    public void AnArtifactUpgradeTheRelicsDoNotCoverIsDisabled()
    {
        Game.Start();
        // The single relic pays exactly for the first artifact and leaves 0, so the only card's
        // upgrade button must be disabled.
        Player.AddCredit(Currency.RelicSack(1));
        Game.Run("click UIManager.WindowSelect 2", "click UIArtifactWindow.NewArtifact");
        Assert.Equal("0", Game.Text("RelicText"));
        Assert.False(UnityEngine.Object.FindObjectOfType<UIArtifactCard>().UpgardeButton.interactable);
    }

    [Fact]
    public void ArtifactPricesRiseUntilAllAreOwnedAndTheRareOnesGoThroughTheStore()
    {
        string phone = Game.Start();
        // The five prices add up to 1 + 4 + 7 + 13 + 22 = 47, so 60 - 47 = 13 relics are left by
        // the end.
        Player.AddCredit(Currency.RelicSack(60));
        Game.Run("click UIManager.WindowSelect 2");
        foreach (int price in new[] { 1, 4, 7, 13, 22 })
        {
            int relics = Player.Relics.Relics;
            Game.Run("click UIArtifactWindow.NewArtifact");
            Assert.Equal(relics - price, Player.Relics.Relics);
        }
        var window = UnityEngine.Object.FindObjectOfType<UIArtifactWindow>();
        // With all five normal artifacts owned, the buy button is off, the count turns red and
        // NewArtifact itself refuses without charging anything.
        Assert.False(window.NewButton.interactable);
        Assert.Equal(Color.red, window.NormalCount.color);
        Assert.False(ArtifactManager.NewArtifact());
        Assert.Equal(13, Player.Relics.Relics);

        // The market answers unpaid, so no rare artifact is given.
        Game.Run("click UIArtifactWindow.NewRareArtifact", "click UINewArtifactWindow.Buy");
        // The purchase is over once the loading explanation is gone, and the count has stayed at
        // five.
        Assert.True(EngineLoop.WaitFor(() => Game.Text("Loading/Content0/ExplainText") == null, 10f), "the purchase did not end");
        Assert.Equal(5, ArtifactManager.AvailableArtifacts.Count);

        // With the rare and epic ones owned too, the store's gate says it is closed and sells none.
        Game.Run("focus off");
        Game.EditSave(root =>
        {
            // While the game is out of focus, the save on disk is edited to list every artifact at
            // level 1, so the relaunch loads them all as owned.
            var artifacts = (Dictionary<string, object>)root["ArtifactManager"];
            artifacts["Names"] = Singleton<ArtifactManager>.Instance.Artifacts.Select(a => (object)a.NameEn).ToList();
            artifacts["Levels"] = Singleton<ArtifactManager>.Instance.Artifacts.Select(a => (object)1).ToList();
        });
        Game.Launch(phone);
        Game.Run("click UIManager.WindowSelect 2", "click UIArtifactWindow.NewRareArtifact", "click UINewArtifactWindow.Buy");
        // No loading step starts for the buy, and the cost label shows the text for being unable
        // to get one in place of a price.
        Assert.Null(Game.Text("Loading/Content0/ExplainText"));
        Assert.Equal("نمی توانید بگیرید", Game.Text("NewArtifact/Cost"));
    }
}
