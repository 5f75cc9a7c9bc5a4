/*
 * Lets the editor play with another player's save. Awake turns a numeric id or a base-36 code from
 * the inspector into the static player id. FireUp then fetches that player's save from the server,
 * stores it as a local snapshot and clears PlayerPrefs before continuing. Override is true only in
 * the editor with a nonzero id.
 */
using UnityEngine;
using System;

/// <summary>
/// This class lets us apply the profile of a remote profile instead of what's saved the local player.
/// </summary>
public class GhostMode : MonoBehaviour
{
    public int EnterPlayerID;
    public string EnterPlayerCode;

    public static int mPlayerID;

    public static bool Override { get { return Application.isEditor && mPlayerID != 0; } }

    void Awake()
    {
        mPlayerID = 0;
        // A nonzero numeric id takes precedence over the code.
        if (EnterPlayerID != 0)
            mPlayerID = EnterPlayerID;
        else
        {
            if (EnterPlayerCode == string.Empty)
                return;
            EnterPlayerCode = EnterPlayerCode.ToUpper();
            for (int i = 0; i < EnterPlayerCode.Length; i++)
            {
                char c = EnterPlayerCode[i];
                mPlayerID *= 36;
                // Digits count 0-9 and letters A-Z count 10-35, so "1Z" gives 1*36+35 = 71.
                mPlayerID += '0' <= c && c <= '9' ? c - '0' : (c - 'A' + 10);
            }
            EnterPlayerID = mPlayerID;
        }
        Log.e("[GhostMode] Acquiring ghost of #" + mPlayerID);
    }

    public static void FireUp(Action next)
    {
        // On a non-OK status or an empty body only an error is logged, and next is never called.
        Net.Post(GameServices.RetrievePlayerSave, mPlayerID.ToString(), response =>
        {
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                Log.e("[GhostMode] Problem getting response from server: " + response.StatusCode);
            else
            {
                var body = Net.GetDecodedResponse(response);
                if (body == string.Empty)
                    Log.e("[GhostMode] Empty save game for player " + mPlayerID);
                else
                {
                    var snapshot = new DataSnapshot(ProjectInfo.ApplicationVersion, DateTime.Now, body);
                    snapshot.SaveLocal();
                    PlayerPrefs.DeleteAll();
                    next();
                }
            }
        });
    }
}
