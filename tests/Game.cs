using System;
using System.IO;
using Play;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the start's own scene code and commands, as `play/` does.
/// </summary>
static class Game
{
    /// <summary>
    /// A new phone: an empty data folder.
    /// </summary>
    public static string NewPhone()
    {
        return Directory.CreateTempSubdirectory("arash-").FullName;
    }

    /// <summary>
    /// Launches the game on that phone and plays until MainGame runs with the player's data.
    /// </summary>
    public static void Launch(string phone)
    {
        SceneBuilder.Boot(phone);
        Assert.True(EngineLoop.WaitFor(() => SceneBuilder.InGame, 60f), "MainGame did not open");
    }

    /// <summary>
    /// A new phone whose comic and intro were seen, launched into MainGame; deviceID names the phone
    /// to the server (the server stand-in bans "banned-phone", data.json).
    /// </summary>
    public static string Start(string deviceID = null)
    {
        string phone = NewPhone();
        if (deviceID != null)
            File.WriteAllText(Path.Combine(phone, "device-id"), deviceID);
        SceneBuilder.Boot(phone);
        PlayerPrefs.SetInt("HasShownComic", 1);
        PlayerPrefs.SetInt("Intro", 1);
        PlayerPrefs.Save();
        Launch(phone);
        return phone;
    }

    /// <summary>
    /// The errors and exceptions logged from now on.
    /// </summary>
    public static System.Collections.Generic.List<string> Errors()
    {
        var errors = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
                errors.Add(message);
        };
        return errors;
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Run(line);
    }

    /// <summary>
    /// The text of the active Text whose object path ends with name, as `show` prints it.
    /// </summary>
    public static string Text(string name)
    {
        foreach (var text in Commands.ActiveTexts())
            if (text.Key.EndsWith(name))
                return text.Value;
        return null;
    }

    /// <summary>
    /// Taps the field, one tap at a time, until done holds or count taps are made; whether it holds.
    /// </summary>
    public static bool TapUntil(Func<bool> done, int count = 300)
    {
        for (int i = 0; i < count && !done(); i++)
            Run("tap");
        return done();
    }

    /// <summary>
    /// Edits the newest save of the phone that runs, as the game's JSON tree of its clients' data, and
    /// writes it back under its name (a debug build saves plain text).
    /// </summary>
    public static void EditSave(Action<System.Collections.Generic.Dictionary<string, object>> edit)
    {
        string file = System.Linq.Enumerable.Max(Directory.GetFiles(DataStore.SavePath, "*.data"));
        var save = File.ReadAllText(file).ToDictionary();
        edit((System.Collections.Generic.Dictionary<string, object>)save["Root"]);
        File.WriteAllText(file, save.ToJson(true));
    }
}
