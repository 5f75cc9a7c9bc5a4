/*
 * Collects Unity error and exception messages, keeps each one once, saves them to Exceptions.txt
 * and uploads them on a later start. Awake reloads the saved list, posts up to five entries to the
 * log service and drops them only after an OK reply, then subscribes RecordLog. Losing focus on a
 * device, or quitting in the editor, unsubscribes and writes the whole static list back to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class LogListener : MonoBehaviour
{
    static MD5 mHasher = System.Security.Cryptography.MD5.Create();

    static List<Dictionary<string, object>> mLogs = new List<Dictionary<string, object>>();

    static string SavePath { get { return Path.Combine(Application.persistentDataPath, "Exceptions.txt"); } }

    private void Awake()
    {
        // A missing or unreadable file, or any other failure in this block, is swallowed so that
        // the subscription below still happens.
        try
        {
            var dictionary = JSON.ToDictionary(File.ReadAllText(SavePath));
            var exceptionList = dictionary["Exceptions"] as List<object>;
            foreach (var item in exceptionList)
                mLogs.Add(item as Dictionary<string, object>);
            if (mLogs.Count > 0)
            {
                // At most five entries are sent per start: with 8 saved entries, indexes 0 to 4
                // go; with 3, all 3 go.
                var logsToSend = mLogs.GetRange(0, mLogs.Count >= 5 ? 5 : mLogs.Count);
                var logList = new Dictionary<string, object> { { "player-id", -1 }, { "logs", logsToSend } };
                Net.Post(GameServices.Log, JSON.ToJson(logList, false), delegate (Dreams.Response response)
                {
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            Log.df("[LogListener] Posted {0} logs", logsToSend.Count);
                            // RecordLog only appends, so the sent entries are still the first
                            // ones. If Detach saved the file before this reply came, they were
                            // written too and will be sent again on the next start.
                            mLogs.RemoveRange(0, logsToSend.Count);
                            break;
                        default:
                            break;
                    }
                });
            }
        }
        catch { }
        Application.logMessageReceived += RecordLog;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus && !Application.isEditor)
            Detach();
        else if (!Application.isEditor)
        {
            // Attached again on return, once.
            Application.logMessageReceived -= RecordLog;
            Application.logMessageReceived += RecordLog;
        }
    }

    private void OnApplicationQuit()
    {
        if (Application.isEditor)
            Detach();
    }

    private static void Detach()
    {
        Application.logMessageReceived -= RecordLog;
        var dict = new Dictionary<string, object> { { "Exceptions", mLogs } };
        File.WriteAllText(SavePath, JSON.ToJson(dict, false));
    }

    private static void RecordLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            var log = new Dictionary<string, object>();
            // The MD5 hex of the message plus the stack trace identifies a log, so an identical
            // error already in the list is not added again.
            log["hash"] = GetMd5Hash(logString + stackTrace);
            foreach (var existingLog in mLogs)
            {
                if (Equals(existingLog["hash"], log["hash"]))
                    return;
            }
            log["msg"] = logString;
            log["stack"] = stackTrace;
            mLogs.Add(log);
        }
    }

    private static string GetMd5Hash(string input)
    {
        byte[] data = mHasher.ComputeHash(Encoding.UTF8.GetBytes(input));
        var sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
            sBuilder.Append(data[i].ToString("x2"));
        return sBuilder.ToString();
    }

}
