/*
 * Checks how game state is written to the save folder and the server, and which save a start reads
 * back. Snapshots lists the .data names in ordinal order. Because each name is a version followed
 * by a yyyyMMddHHmmss stamp, that order runs from oldest to newest within one version. The tests
 * make saves by losing focus or through the five-minute timer, rewrite or delete them on disk, and
 * relaunch the same phone. Login's private conflict step is reached by reflection, and an
 * ability's stored state is set through the save tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 12: the local snapshots, the online save and the conflict check at registration.
/// </summary>
public class SaveTests
{
    static string[] Snapshots()
    {
        return Directory.GetFiles(DataStore.SavePath, "*.data").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void LosingFocusSavesAndTheNextStartLoadsThatSave()
    {
        string phone = Game.Start();
        // Each purchase gives a shown label a value unlike a fresh start's. Switching back to
        // window 0 lets the Arash labels be read.
        Game.Run("click DevelopModeScripts.AddCredit", "click DevelopModeScripts.AddRelic", "wait 3", "click UIManager.WindowSelect 0",
            "click UIArashWindow.UpgradeArash", "click UIArashWindow.UpgradeArash", "click UIArashWindow.UpgradeArash", "click UIArashWindow.UpgradeArash",
            "click ArashSpellCard#0.UpgradeSpell", "click UIHeroButton.BuyBtn", "click DevelopModeScripts.AddPerkCount",
            "click UIManager.WindowSelect 2", "click UIArtifactWindow.NewArtifact", "click UIManager.WindowSelect 0", "wait 1");
        // Tapping on to wave 2 of 5 means the wave position is part of the save as well.
        Assert.True(Game.TapUntil(() => Game.Text("WaveNumberText") == "2/5"));
        var shown = new[] { "CoinText", "RelicText", "ArashWindow/LevelText", "SpellCard0/SpellLevelText", "HeroesDPS", "StageNumberText", "WaveNumberText" };
        var before = shown.Select(Game.Text).ToArray();
        // Four upgrades take Arash to level 5, and the one spell upgrade takes the spell to level
        // 2.
        Assert.Equal(new[] { "5", "2" }, before.Skip(2).Take(2));
        Game.Run("focus off");
        // A single focus loss writes exactly one snapshot.
        Assert.Single(Snapshots());

        Game.Launch(phone);
        Game.Run("click UIManager.WindowSelect 0", "wait 1");
        // After the relaunch every label matches, the one artifact is back and every perk has one
        // charge.
        Assert.Equal(before, shown.Select(Game.Text).ToArray());
        Assert.Single(ArtifactManager.AvailableArtifacts);
        Assert.All(PerkManager.Perks, perk => Assert.Equal(1, perk.ChargeCount));
    }

    [Fact]
    public void SavesEveryFiveMinutesAndLoadsTheNewestOfTheQuota()
    {
        string phone = Game.Start();
        // There is no save at 299 s and one by 301 s, so the timer fires at the five-minute mark.
        Game.Run("wait 299");
        Assert.Empty(Snapshots());
        Game.Run("wait 2");
        string saved = Path.Combine(DataStore.SavePath, Assert.Single(Snapshots()) + ".data");

        // Four older saves, the relics telling them apart: the start keeps the newest three
        // (SaveDataQuota) and loads the newest.
        string contents = File.ReadAllText(saved);
        // The timer's own save is removed, so only the four edited copies below exist.
        File.Delete(saved);
        for (int hours = 1; hours <= 4; hours++)
        {
            var save = contents.ToDictionary();
            ((Dictionary<string, object>)((Dictionary<string, object>)save["Root"])["Player"])["Relics"] = hours;
            // The relics equal each copy's age in hours. A loaded value of 1 therefore proves that
            // the newest copy was chosen.
            File.WriteAllText(Path.Combine(DataStore.SavePath, "1.4," + DateTime.Now.AddHours(-hours).ToString("yyyyMMddHHmmss") + ".data"), save.ToJson(true));
        }
        // Ordinal order puts the four-hour-old copy first, and it is the one that the quota of
        // three must remove.
        string oldest = Snapshots()[0];
        Game.Launch(phone);
        Assert.Equal("1", Game.Text("RelicText"));
        Assert.Equal(3, Snapshots().Length);
        Assert.DoesNotContain(oldest, Snapshots());
    }

    [Fact]
    public void TheOnlineSaveIsAdoptedWhenThePhoneHasLostItsOwn()
    {
        string phone = Game.Start();
        int id = Player.ID;
        var reports = new List<GameManager.OnlineSaveState>();
        Singleton<GameManager>.Instance.OnOnlineSave += reports.Add;
        Singleton<GameManager>.Instance.SaveDataOnlineReliably();
        Assert.True(EngineLoop.WaitFor(() => reports.Count > 0, 10f), "no report of the reliable save");
        // The reliable save must report exactly once, and that report must be Saved.
        Assert.Equal(GameManager.OnlineSaveState.Saved, reports.Single());

        // A plain save goes online too, unreported; the server answers the next registration of
        // this phone with it (208).
        Game.Run("click DevelopModeScripts.AddRelic", "wait 3", "focus off", "focus on", "wait 2");
        // The plain save made after it adds no report.
        Assert.Single(reports);
        // With the whole save folder deleted, only the server's copy can bring back the same id
        // and the 100 relics.
        Directory.Delete(DataStore.SavePath, true);
        Game.Launch(phone);
        Assert.Equal(id, Player.ID);
        Assert.Equal("100", Game.Text("RelicText"));
    }

    [Fact]
    public void AConflictAtRegistrationLoadsTheSaveWithMoreProgress()
    {
        string phone = Game.Start();
        Game.Run("focus off");
        string file = Path.Combine(DataStore.SavePath, Snapshots().Single() + ".data");
        // The one snapshot is read as the stage-1 save, then edited to stage 20 and read again,
        // giving two save texts for the conflict step.
        string stage1 = File.ReadAllText(file);
        Game.EditSave(root => ((Dictionary<string, object>)root["GameManager"])["Stage"] = 20);
        string stage20 = File.ReadAllText(file);

        // The server answers 409 only to another phone of the same Google account, and no account
        // signs in here, so Login's step for that answer is called as its callback calls it.
        var login = new GameObject("Login");
        // The object is inactive, so the Login added to it gets no Awake or Start calls before its
        // private step is invoked.
        login.SetActive(false);
        var resolve = typeof(Login).GetMethod("ResolveConflict", BindingFlags.Instance | BindingFlags.NonPublic);
        // The stage-20 save must win in either position. Passed first, it becomes the newest
        // snapshot. Passed second, after the file has been set back to stage 1, it still wins, and
        // the relaunch shows stage 20.
        resolve.Invoke(login.AddComponent<Login>(), new object[] { stage20, stage1 });
        Assert.Equal(stage20, File.ReadAllText(Path.Combine(DataStore.SavePath, Snapshots().Last() + ".data")));
        File.WriteAllText(file, stage1);
        resolve.Invoke(login.GetComponent<Login>(), new object[] { stage1, stage20 });
        Game.Launch(phone);
        Assert.Equal("20", Game.Text("StageNumberText"));
    }

    [Fact]
    public void AnAbilitySavedWhileFiringIsChargingForTheTimeLeftAfterEachLoad()
    {
        string phone = Game.Start();
        // A save node whose object holds no data client has none.
        Assert.Null(new DataClientInfo { GameObject = new GameObject("Empty") }.Client);
        Game.Run("focus off");
        // Cast 40 s ago: its 30 s of fire are over and 10 s of its 600 s charge have passed.
        Game.EditSave(root => root["Kamandaran"] = new Dictionary<string, object>
        {
            { "Level", 1 }, { "State", (int)AbilityState.Firing }, { "StateChangeTime", TimeStamp.NowFromEpoch - 40 }
        });
        Game.Launch(phone);
        var kamandaran = UnityEngine.Object.FindObjectOfType<Kamandaran>();
        Assert.Equal(AbilityState.Charging, kamandaran.State);
        // 600 - 10 = 590 seconds are left, less the time the launch takes, hence the range of 588
        // to 590.
        Assert.InRange(kamandaran.RemainingTime, 588, 590);

        Game.Run("focus off");
        // A second save and load must keep the charge running down from where it was, allowing up
        // to 5 s for the two launches.
        Game.Launch(phone);
        kamandaran = UnityEngine.Object.FindObjectOfType<Kamandaran>();
        Assert.Equal(AbilityState.Charging, kamandaran.State);
        Assert.InRange(kamandaran.RemainingTime, 585, 590);
    }

    [Fact]
    public void AnAvatarUnlockedByArtifactsLastsAcrossASaveAndLoad()
    {
        string phone = Game.Start();
        // 47 relics buy exactly five normal artifacts, 1 + 4 + 7 + 13 + 22, which meets the
        // five-artifact avatar condition.
        Player.AddCredit(Currency.RelicSack(47));
        Game.Run("click UIManager.WindowSelect 2");
        for (int i = 0; i < 5; i++)
            Game.Run("click UIArtifactWindow.NewArtifact");
        Game.Run("click UINewArtifact.Close");
        // The avatar's ID is used below as its index in Avatars and among the avatar items.
        int avatar = Singleton<AvatarManager>.Instance.Avatars.Single(a => a.ConditionType == AvatarClaimConditionsType.FiveNormalArtifact).ID;
        Assert.False(Singleton<AvatarManager>.Instance.Avatars[avatar].Islocked());
        Game.Run("focus off");

        Game.Launch(phone);
        Assert.False(Singleton<AvatarManager>.Instance.Avatars[avatar].Islocked());
        Game.Run("click UIItemShop.PlayerIconeChange");
        var items = Singleton<UIManager>.Instance.AvatarWindow.ContentParent.GetComponentsInChildren<UIAvatarItem>(true);
        // After the load, the unlocked avatar's item button can be pressed.
        Assert.True(items[avatar].GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
