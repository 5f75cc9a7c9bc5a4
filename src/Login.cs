using Dreams;
using GooglePlay;
using System;
using System.Collections.Generic;
using UnityEngine;
using static Dreams.Network;

public class Login : MonoBehaviour
{
    DataStore mDataStore;
    int mPlayerID;
    DataSnapshot mSnapshot;
    public LoadingManager LoadingManager;

    public int FraudTestTakeBackTime;

    

    bool IsGPIDNew
    {
        get
        {
            return PlayerPrefs.GetInt(GPID_IS_NEW_PREF, 0) == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(GPID_IS_NEW_PREF,
                    PlayerPrefs.GetInt(GPID_IS_NEW_PREF, 0) + 1);

        }
    }
    void Start()
    {
        mDataStore = GetComponent<DataStore>();
        InitDataStore();
        GooglePlay.Games.OnInitialized += () =>
        {
            IsGPIDNew = GooglePlay.Games.Authenticated;
            PrepareData();
        };


	}

    bool InitDataStore()
    {
        mDataStore.MigrateSnapshots();
        mDataStore.PopulateSnapshots();
        mDataStore.OnSnapshotsPopulated += () => { PrepareData(); };
        return false;
    }

    const string GPID_IS_NEW_PREF = "GPIDN";
    DateTime? mNow;
    bool PrepareData()
    {
        if (!GooglePlay.Games.Initialized ||
            !mDataStore.SnapshotsPopulated)
            return false;
        if(!Application.isEditor)
            Log.d("[Login] Starting login process");
        if (GhostMode.Override)
            return LoadGhostMode();
        DataSnapshot[] snapshots = mDataStore.GetSnapshots(true);
        // registration check
        if (snapshots.Length == 0)
            return RegisterPlayer();
        // else we are sure we have data
        mSnapshot = snapshots[0];

        if (CheckOfflineFraud())
            return InitDataStore();
        // finding player ID
        mPlayerID = ReadContents(mSnapshot.Contents).Root.
            Player.PlayerID;
        if (mPlayerID == 0)
            return RegisterPlayer();
        if (!GooglePlay.Games.Authenticated)
            return RegistrationChecked();
        // we have a GPID
        if (IsGPIDNew)
            return RegisterPlayer();

        // when we are sure we have data with playerID
        return RegistrationChecked();
    }

    // this function takes login info from registration process
    private bool RegistrationChecked()
    {
        this.LoadingManager.RegistrationCheckDone();
        LoginPlayer();
        return true;
    }


    GameSaveData.Briefing ReadContents(string contents)
    {
        try
        {
            return contents.Parse<GameSaveData.Briefing>();
        }
        catch (Exception e)
        {
            Log.e("[Login] Error reading contents with exception: " + e);
            return new GameSaveData.Briefing();
        }
    }

    // going by the ghost
    private bool LoadGhostMode()
    {
        GhostMode.FireUp(() => { RegistrationChecked(); });
        return true;
    }

    // registering new player on server
    bool RegisterPlayer()
    {
        // creating json of data
        var data = new Dictionary<string, object>();
        if (GooglePlay.Games.Authenticated)
            data["gp-id"] = GooglePlay.Games.ID;
        if (mPlayerID > 0)
            data["player-id"] = mPlayerID;
        data["device-id"] = Player.DeviceID;

        Net.Post(GameServices.Register, data.ToJson(false), (Response response) =>
        {
            // if no connection than offline mode anyways
            var statusCode = (int)response.StatusCode;
            if (statusCode == 0)
            {
                Log.d("[Loading] No connection");
                RegistrationChecked();
                return;
            }

            string content = Net.GetDecodedResponse(response);

            if (statusCode == 200)
            {
                SetNewPlayerID(int.Parse(content));
                Log.d("[Loading] Registration done with player id: " + mPlayerID);
            }
            else if (statusCode == 204)  // 2XX
            {
                Log.d("[Loading] Updated remote");
            }
            else if (statusCode == 208)
            {
                // just update local data store
                StartWithOnlineData(content);
            }
            else if (statusCode == 409)
            {
                if (mSnapshot == null)
                {
                    StartWithOnlineData(content);
                }
                else
                {
                    ResolveConflict(mSnapshot.Contents, content);
                }
            }
            RegistrationChecked();
        });
        return true;
    }

    private void StartWithOnlineData(string content)
    {
        var onlineData = ReadContents(content);
        SetNewPlayerID(onlineData.Root.Player.PlayerID);
        mSnapshot = new DataSnapshot(new Version(onlineData.Version), DateTime.Now, content);
        mSnapshot.SaveLocal();
        Log.df("[Login] Loading Online data for player " + onlineData.Root.Player.PlayerID);
    }

    void ResolveConflict(string offlineContent, string onlineContent)
    {
        GameSaveData.ConflictData offlineDataInfo =
            new GameSaveData.ConflictData(ReadContents(offlineContent));

        GameSaveData.ConflictData onlineDataInfo =
            new GameSaveData.ConflictData(ReadContents(onlineContent));
        SetNewPlayerID(ReadContents(onlineContent).Root.Player.PlayerID);
        bool selectOnline = onlineDataInfo.HasMoreProgressThan(offlineDataInfo);
        if (selectOnline)
            StartWithOnlineData(onlineContent);

        Log.ef("[Loading] Automatic conflict resolution. PlayerID: {0}, Selecting {1}" +
               "\nOffline data: {2}" +
               "\nOnline data: {3}",
          mPlayerID, selectOnline ? "online" : "offline", offlineDataInfo, onlineDataInfo);
    }

    void SetNewPlayerID(int playerId)
    {
        mPlayerID = playerId;
        SharedData.Data.NewPlayerID = playerId;
    }

    const string OfflineFraudKey = "OFCSLL";
    const string FraudAlertCountKey = "FAC";
    static int OfflineFraudCount
    {
        get { return SecureInt.Decrypt(PlayerPrefs.GetInt(OfflineFraudKey, SecureInt.Zero)); }
        set
        {
            PlayerPrefs.SetInt(OfflineFraudKey,
                SecureInt.Encrypt(value));
            PlayerPrefs.Save();
        }
    }
    public static int FraudAlertCount
    {
        get { return SecureInt.Decrypt(PlayerPrefs.GetInt(FraudAlertCountKey, SecureInt.Zero)); }
        set
        {
            PlayerPrefs.SetInt(FraudAlertCountKey,
                SecureInt.Encrypt(value));
            PlayerPrefs.Save();
        }
    }
    bool CheckOfflineFraud()
    {
        // first time use
        if (mNow == null)
            mNow = DateTime.Now - TimeSpan.FromSeconds(FraudTestTakeBackTime);
        else
            // already taken back
            mNow = DateTime.Now;
#if UNITY_EDITOR
        Log.d("[Login] Checking Offline fraud. Data takenback by " + FraudTestTakeBackTime + " seconds");
#endif
        if (mSnapshot == null || mSnapshot.TimeStamp < mNow)
            return false;
        // we are offline and dataWriteTime is larger than NOW

        RecordFraud();

        return true;
    }
    void RecordFraud()
    {
        ++OfflineFraudCount;
        FraudAlertCount = Math.Abs(FraudAlertCount) + 1;
        if (FraudAlertCount > 1)
        {
            int purgeCount = 0;
            foreach (var snapshot in mDataStore.GetSnapshots(false))
            {
                if (mNow != null && snapshot.TimeStamp > mNow.Value)
                {
                    snapshot.Purge();
                    ++purgeCount;
                }
            }
            Log.df("[Login] Offline fraud recorded. Check purged {0} snapshots", purgeCount);
        }
    }

    const string ONLINE_VERSION_KEY = "up_version";
    public static Version CheckedOnlineVersion
    {
        get { return new Version(PlayerPrefs.GetString(ONLINE_VERSION_KEY, ProjectInfo.ApplicationVersion.ToString())); }
        set { PlayerPrefs.SetString(ONLINE_VERSION_KEY, value.ToString()); }
    }

    // this should be the very last operation
    void LoginPlayer()
    {
        if (mPlayerID == 0)
        {
            LoadingManager.LoginDone();
            return;
        }

        // creating json data
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["player-id"] = mPlayerID;
        data["ofcsll"] = OfflineFraudCount;
        data["localts"] = ((long)(DateTime.UtcNow - EPOCH).TotalSeconds);
        data["market"] = Markets.CafeBazaar.ToString();
        data["ltid"] = Tournaments.LastCachedID;
        data["priv_all"] = !Messages.PrivatesReadOnce;
        data["pub_msg"] = Messages.LastPublicMessageID;
        data["leid"] = EventManager.LastEventID;
        data["lerev"] = EventManager.LastEventRev;

        Net.Post(GameServices.Login, data.ToJson(false), (Response response) =>
        {
            int tournamentPassed = -1;
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    OfflineFraudCount = 0;
                    var jDecoded = Net.GetDecodedResponse(response).ToDictionary();
                    // update version
                    CheckedOnlineVersion = new Version(jDecoded[ONLINE_VERSION_KEY] as string);
                    // process tournaments
                    if (jDecoded.ContainsKey("tournaments"))
                        Tournaments.AddList((jDecoded["tournaments"] as List<object>), true);
                    // check tournament state
                    if (jDecoded.ContainsKey("tor_passed"))
                        tournamentPassed = (int)jDecoded["tor_passed"];
                    // get the event info
                    if (jDecoded.ContainsKey("event") &&
                        ProjectInfo.ApplicationVersion >= new Version(1, 4))
                    {
                        EventManager.EventCache = jDecoded["event"] as string;
                    }
                    // the special event's start and end, and whether the player joined it
                    if (jDecoded.ContainsKey("sevent"))
                    {
                        var specialEvent = jDecoded["sevent"] as List<object>;
                        SpecialEventManager.AssignEventPeriod(TimeStamp.FromEpochTime((int)specialEvent[0]),
                            TimeStamp.FromEpochTime((int)specialEvent[1]), (bool)specialEvent[2]);
                    }
                    // got a save override
                    if (jDecoded.ContainsKey("save_override"))
                    {
                        mSnapshot = new DataSnapshot(ProjectInfo.ApplicationVersion,
                            DateTime.Now,
                            jDecoded["save_override"] as string);
                        mSnapshot.SaveLocal();
                        Log.d("[Login] Overriden player save");
                    }
                    Messages.PrivatesReadOnce = true;
                    if (jDecoded.ContainsKey("msgs"))
                        Messages.ProcessMessages(
                            jDecoded["msgs"] as Dictionary<string, object>);
                }
                catch(Exception e)
                {
                    Log.e("[Login] Exception while processing server login response: " + e.ToString());
                }
            }
            // finish login
            if (mSnapshot != null)
            {
                var briefing = ReadContents(mSnapshot.Contents);
                int saveTournamentId = briefing.Root.Player.TournamentID;
                int saveTournamentReg = briefing.Root.Player.TournamentRegistration;

                Tournaments.LoadSavedData(
                    saveTournamentId,
                    saveTournamentReg,
                    tournamentPassed);
            }
            else
            {
                Tournaments.LoadSavedData(0, 0, tournamentPassed);
            }
            LoadingManager.LoginDone();

        });
    }

    private static DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);



}
