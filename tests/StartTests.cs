/*
 * Runs one simulated phone through two launches: the first goes through the boot, intro and
 * loading scenes, and the next must skip the comic video and the intro. It also checks that the
 * player id the server assigns on the first launch comes back when the same phone launches again.
 * Game.NewPhone and Game.Start return a phone string, and SceneBuilder.Boot and Game.Launch start
 * the game on it, so anything saved under that phone carries over a quit.
 */
using System.Collections.Generic;
using System.Linq;
using Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 1 and 2: the first launch and the loading, through the start's scene code.
/// </summary>
public class StartTests
{
    [Fact]
    public void FirstLaunchPlaysComicThenIntroThenLoadsAndALaterOneGoesStraightToLoading()
    {
        // Boot is called directly instead of through Game.Start, so the scene sequence of a fresh
        // phone can be watched from its very first scene.
        string phone = Game.NewPhone();
        SceneBuilder.Boot(phone);
        Assert.True(EngineLoop.WaitFor(() => SceneManager.GetActiveScene().name == "Intro", 10f));
        Assert.Contains("Comic.mp4", AndroidDevice.PlayedVideos);

        // After the 10 s wait, three touches leave the skip label hidden and the fourth shows it;
        // the test pins that count.
        Game.Run("wait 10", "click IntroSceneManager.Touch", "click IntroSceneManager.Touch", "click IntroSceneManager.Touch");
        Assert.Null(Game.Text("Skip/Text"));
        Game.Run("click IntroSceneManager.Touch");
        Assert.NotNull(Game.Text("Skip/Text"));

        Assert.True(EngineLoop.WaitFor(() => SceneManager.GetActiveScene().name == "Loading", 30f));
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame, 60f));

        // The second launch plays neither the comic nor the intro.
        Game.Run("quit");
        // The video count is taken now, so the second launch is judged only by whether it adds to
        // it.
        int videos = AndroidDevice.PlayedVideos.Count;
        SceneBuilder.Boot(phone);
        var scenes = new List<string>();
        // The lambda records the active scene on every poll, so any frame spent in the intro would
        // show up in the list.
        Assert.True(EngineLoop.WaitFor(() => { scenes.Add(SceneManager.GetActiveScene().name); return SceneBuilder.InGame; }, 60f));
        Assert.DoesNotContain("Intro", scenes);
        Assert.Equal(videos, AndroidDevice.PlayedVideos.Count);
    }

    [Fact]
    public void LoadingRegistersThenLaterLaunchLogsTheSamePlayerIn()
    {
        string phone = Game.Start();
        int id = Player.ID;
        // A positive id means the loading step reached the server and registered the player.
        Assert.True(id > 0, "no player id from the server");
        Assert.Equal("1", Game.Text("StageNumberText"));
        Game.Run("quit");

        // With the same phone string, the relaunch has to log in as the existing player rather
        // than register a new one.
        Game.Launch(phone);
        Assert.Equal(id, Player.ID);
    }
}
