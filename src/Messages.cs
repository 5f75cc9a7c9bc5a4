/*
 * Keeps a static table of messages keyed by ID, saved in PlayerPrefs as a JSON list of zipped
 * message strings. The static constructor loads that cache. ProcessMessages merges the server's
 * public and private batches, records the highest public ID, saves and notifies. SetAsSeen marks
 * one message, saves and notifies. Each OnUpdate subscriber is invoked once when it subscribes,
 * and then after each of these updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Messages
{
    static Dictionary<int, Message> mMessages = null;

    
    /// <summary>
    /// The highest public message ID held locally, recomputed after each public batch; it is zero
    /// when none has been recorded.
    /// </summary>
    public static int LastPublicMessageID
    {
        get { return PlayerPrefs.GetInt("Messages.LastPublicID", 0); }
        private set { PlayerPrefs.SetInt("Messages.LastPublicID", value); }
    }

    public static bool PrivatesReadOnce
    {
        get { return PlayerPrefs.GetInt("Messages.PrivatesReadOnce", 0) == 1; }
        set { PlayerPrefs.SetInt("Messages.PrivatesReadOnce", value ? 1 : 0); }
    }

    public static event Action OnUpdate
    {
        // Calling the handler while subscribing lets a listener show the current state without
        // waiting for the next change.
        add { value(); mOnUpdate += value; }
        remove { mOnUpdate -= value; }
    }
    public static Dictionary<int, Message> All { get { return mMessages; } }
    public static bool HasUnseenMessage { get { return mMessages.Count(msg => !msg.Value.IsSeen) > 0; } }

    static Messages()
    {
        mMessages = new Dictionary<int, Message>();
        mMessages.Clear();

        foreach (var msgStr in JSON.Parse<List<string>>(Cache))
        {
            var msg = Message.Unzip(msgStr);
            // Assigning through the indexer means a duplicate ID in the cache keeps its last entry
            // instead of throwing.
            mMessages[msg.ID] = msg;
        }
    }

    public static void SetAsSeen(int id)
    {
        // An unknown ID throws KeyNotFoundException here, before anything is saved or announced.
        mMessages[id].SetAsSeen();
        Save();
        if (mOnUpdate != null)
            mOnUpdate();
    }

    public static event Action mOnUpdate;

    static string Cache
    {
        get
        {
            return PlayerPrefs.GetString("Messages.Cache", "[]");
        }
        set
        {
            PlayerPrefs.SetString("Messages.Cache", value);
        }
    }

    static void Save()
    {
        // Rewrites the whole cache from the table on every save.
        Cache = (from msg in mMessages.Values
                 select msg.Zip()).ToList().ToJson();
    }

    static void ProcessBatch(List<string> messages)
    {
        foreach (var msgStr in messages)
        {
            // A string that fails to parse is skipped on its own, and the rest of the batch still
            // loads.
            try
            {
                var msg = Message.Unzip(msgStr);
                // An ID already held keeps its stored copy, so a message sent again does not reset
                // its seen flag.
                if (mMessages.ContainsKey(msg.ID) == false)
                {
                    mMessages[msg.ID] = msg;
                    Log.df("[Messages] New message: {0} -> {1}", msg.Title, msg.Msg);
                }
            }
            catch { }
        }
    }

    public static void ProcessMessages(Dictionary<string, object> response)
    {
        try
        {
            if (response.ContainsKey("pubs"))
            {
                ProcessBatch(JSON.Parse<List<string>>(response["pubs"] as string));
                int lastPublicId = 0;
                // Scans every public message in the table, old and new, so the stored value is the
                // highest public ID held anywhere.
                foreach (var msg in mMessages.Values)
                    if (msg.IsPublic && msg.ID > lastPublicId)
                        lastPublicId = msg.ID;
                LastPublicMessageID = lastPublicId;
            }
            if (response.ContainsKey("privs"))
            {
                ProcessBatch(JSON.Parse<List<string>>(response["privs"] as string));
            }

        }
        catch { }

        // Runs even after a parsing failure, so every call ends with a save and a notification.
        Save();
        if (mOnUpdate != null)
            mOnUpdate();
    }
}
