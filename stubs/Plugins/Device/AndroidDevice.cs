// Stand-in for the phone itself: Android's full-screen video player, its share sheet
// (ACTION_SEND) and the intents the game opens (ACTION_VIEW, ACTION_EDIT, ACTION_DIAL).
// It records and prints what was played, shared or opened; every video is reported watched to the end.
using System;
using System.Collections.Generic;

public static class AndroidDevice
{
    public static readonly List<string> PlayedVideos = new List<string>();
    public static readonly List<(string File, string Text)> Shares = new List<(string File, string Text)>();
    public static readonly List<(string Action, string Uri)> Intents = new List<(string Action, string Uri)>();

    /// <summary>
    /// done gets whether the video was skipped: never, here.
    /// </summary>
    public static void PlayVideo(string file, string skipLabel, Action<bool> done)
    {
        PlayedVideos.Add(file);
        UnityEngine.Debug.Log("[Device] video " + file);
        done(false);
    }

    public static void Share(string file, string text)
    {
        Shares.Add((file, text));
        UnityEngine.Debug.Log("[Device] share " + file + ": " + text);
    }

    public static void OpenIntent(string action, string uri)
    {
        Intents.Add((action, uri));
        UnityEngine.Debug.Log("[Device] intent " + action + " " + uri);
    }
}
