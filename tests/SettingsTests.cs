/*
 * Checks the settings window and the rate and join prompts across relaunches of one phone. Setting
 * looks the window up through the UIManager on every read, so it finds the window again after a
 * relaunch rebuilds the scene. Mixer reads an exposed mixer value and fails the test if the name
 * is not exposed. PlaySlowly runs fifteen game seconds with a larger frame step so that the game
 * runs slowly, and restores the step even if the run throws. IsOpen counts a window as open when
 * an object of its type is found.
 */
using System.Linq;
using Play;
using SceneScripts;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 24 and 25: the settings window, and the rate-us and Telegram prompts.
/// </summary>
public class SettingsTests
{
    static UISetting Setting
    {
        get { return Object.FindObjectOfType<UIManager>().SettingWindow; }
    }

    static float Mixer(UnityEngine.Audio.AudioMixer mixer, string name)
    {
        float value;
        // GetFloat returns false for a name the mixer does not expose, so this assert catches a
        // renamed parameter.
        Assert.True(mixer.GetFloat(name, out value));
        return value;
    }

    [Fact]
    public void SettingsCycleSoundMusicAndQualityShowVersionAndCodeAndLastAcrossARestart()
    {
        string phone = Game.Start();
        Game.Run("click UIManager.OpenSettingWindow");
        Assert.Equal("VER 1.4", Game.Text("Setting/Version"));
        // The player code is the id in base 36.
        string code = Game.Text("Setting/PlayerID");
        Assert.StartsWith("PCODE: #", code);
        // Each character after "PCODE: #" is folded in as a base-36 digit, so "Z1" would give 35 ×
        // 36 + 1 = 1261.
        Assert.Equal(Player.ID, code.Substring(8).Aggregate(0, (n, c) => n * 36 + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c)));
        // Two sound clicks end on Off, at -80. One music click gives low, at -5. One quality click
        // gives Medium, with the screen width cut to 945.
        Game.Run("click UISetting.ChangeSound", "click UISetting.ChangeSound", "click UISetting.ChangeMusic", "click UISetting.ChangeQuality");
        Assert.Equal(-80, Mixer(Setting.SoundFx, "Sound"));
        Assert.Equal(-5, Mixer(Setting.Music, "Music"));
        Assert.Equal((int)QualityState.Medium, QualitySettings.GetQualityLevel());
        Assert.Equal(945, Screen.width);

        Game.Run("quit");
        Game.Launch(phone);
        // After the relaunch each choice is applied again, including index 2, which is the sound
        // button's Off.
        Assert.Equal(SoundVolume.Off, Setting.SoundVolume);
        Assert.Equal(2, Setting.SoundButton.SelectedIndex);
        Assert.Equal(-80, Mixer(Setting.SoundFx, "Sound"));
        Assert.Equal(MusicVolume.low, Setting.MusicVolume);
        Assert.Equal(-5, Mixer(Setting.Music, "Music"));
        Assert.Equal(GraphicQuality.Medium, Setting.GraphicQuality);
        Assert.Equal((int)QualityState.Medium, QualitySettings.GetQualityLevel());
        Assert.Equal(945, Screen.width);
        // After Off the sound comes round to High.
        Game.Run("click UISetting.ChangeSound");
        // Coming round to High sets the sound level to -13.
        Assert.Equal(-13, Mixer(Setting.SoundFx, "Sound"));
    }

    /// <summary>
    /// Fifteen seconds at 10 fps.
    /// </summary>
    static void PlaySlowly()
    {
        float step = EngineLoop.Step;
        // With a 0.1 s step, each frame counts as 100 ms.
        EngineLoop.Step = 0.1f;
        try
        {
            Game.Run("wait 15");
        }
        finally
        {
            // The step is restored in finally, so a failing wait does not leave later runs slow.
            EngineLoop.Step = step;
        }
    }

    [Fact]
    public void SlowFramesLowerTheQualityForTheNextLaunchButNeverThePlayersChoice()
    {
        string phone = Game.Start();
        PlaySlowly();
        Game.Run("quit");
        Game.Launch(phone);
        // Slow frames in one session lower the next launch's quality from High to Medium.
        Assert.Equal((int)QualityState.Medium, QualitySettings.GetQualityLevel());

        // The player picks High again (Medium, low, High) and the game stays slow.
        Game.Run("click UIManager.OpenSettingWindow", "click UISetting.ChangeQuality", "click UISetting.ChangeQuality");
        PlaySlowly();
        Game.Run("quit");
        Game.Launch(phone);
        Assert.Equal((int)QualityState.High, QualitySettings.GetQualityLevel());
        Assert.False(Object.FindObjectOfType<ResolutionManager>().enabled);
    }

    static bool IsOpen<T>() where T : UIWindow
    {
        return Object.FindObjectOfType<T>() != null;
    }

    [Fact]
    public void RateUsOpensOnTheThirdLaunchAfterItsDelayAndRateOpensTheMarketPageOnce()
    {
        string phone = Game.Start();
        // The first launch quits at once, and the second plays 125 s without the prompt. On the
        // third launch the prompt is still closed at 115 s and open by 121 s, which places its
        // delay between those two times.
        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 125", "quit");
        Assert.False(IsOpen<UIRateUs>());
        Game.Launch(phone);
        Game.Run("wait 115");
        Assert.False(IsOpen<UIRateUs>());
        Game.Run("wait 6");
        Assert.True(IsOpen<UIRateUs>());

        int pages = CafeBazaarPlugin.RatingPagesOpened.Count;
        // Rate closes the window and opens exactly one market page, for the game's bundle name.
        Game.Run("click UIRateUs.Rate");
        Assert.False(IsOpen<UIRateUs>());
        Assert.Equal(pages + 1, CafeBazaarPlugin.RatingPagesOpened.Count);
        Assert.Equal(ProjectInfo.AndroidBundleName, CafeBazaarPlugin.RatingPagesOpened.Last());

        // Rated: not asked again.
        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 125");
        Assert.False(IsOpen<UIRateUs>());
    }

    [Fact]
    public void DontRateNotNowNoAndJoinAreKept()
    {
        string phone = Game.Start();
        int pages = CafeBazaarPlugin.RatingPagesOpened.Count;
        // Don't rate closes the window without marking the player as rated or opening a page.
        Game.Run("click UIRateUs.OpenWindow", "click UIRateUs.DontRate");
        Assert.False(IsOpen<UIRateUs>());
        Assert.False(Player.Rated);
        Assert.Equal(pages, CafeBazaarPlugin.RatingPagesOpened.Count);
        // Rated, then Not now: the third prompt count comes round, so the next launch asks to join.
        Game.Run("click UIRateUs.OpenWindow", "click UIRateUs.Rate", "click UITelegramWindow.OpenWindow", "click UITelegramWindow.NotNow");
        Assert.False(IsOpen<UITelegramWindow>());

        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 121");
        // At 121 s, past the prompt delay, the join window opens on the relaunch.
        Assert.True(IsOpen<UITelegramWindow>());
        Game.Run("click UITelegramWindow.No");
        Assert.False(IsOpen<UITelegramWindow>());

        // No is kept: the same count asks no more.
        Game.Run("quit");
        Game.Launch(phone);
        Game.Run("wait 121");
        Assert.False(IsOpen<UITelegramWindow>());

        // A join is kept across a relaunch.
        Game.Run("click UITelegramWindow.OpenWindow", "click UITelegramWindow.Join", "wait 1.5", "quit");
        Game.Launch(phone);
        // The Telegram entry is found by using its enum value as the index, and it reads Claimed
        // after the relaunch.
        Assert.True(Singleton<SocialNetWorkManager>.Instance.SocialNetworks[(int)SocialNetworkType.Telegram].Claimed);
    }
}
