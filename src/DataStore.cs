/*
 * Saves and restores game state as timestamped snapshot files. Each file holds one JSON document
 * with a version string and a root dictionary, keyed by each client's GameObject name.
 * PopulateSnapshots scans the save folder, parses the version and time from each file name and
 * deletes snapshots below version 1.0, then fires the listeners queued through
 * OnSnapshotsPopulated. Load hands each client its section, calls LoadDefaults for any client
 * without a section or whose load threw, and can then call Startup on all of them. Save collects
 * each client's SaveData into a new document, reuses the last loaded section for clients that
 * throw, writes it as a new snapshot and raises OnSaved.
 */
using Dreams;
using static Dreams.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;


/// <summary>
/// Inspector entry tying a GameObject to its data client; the client and optional validator are
/// found on first access and cached once found.
/// </summary>
[Serializable]
public class DataClientInfo
{
    public GameObject GameObject;

    IDataClient mClient;
    IDataValidator mValidator;

    public IDataClient Client
    {
        get
        {
            if (mClient == null)
            {
                mClient = GameObject.GetComponent<IDataClient>();
                // The validator is the same component when it also implements IDataValidator,
                // otherwise null.
                mValidator = mClient as IDataValidator;
            }
            return mClient;
        }
    }
    public IDataValidator Validator
    {
        get
        {
            // Reading Client first forces the lookup that fills mValidator.
            if (Client == null) return null;
            return mValidator;
        }
    }
    public bool IsValidatorToo
    {
        get
        {
            return Validator != null;
        }
    }

    public string Name
    {
        get
        {
            // This name is the key of the client's section in saved data; sections under a name no
            // node has are skipped by Load, and that client gets defaults.
            return GameObject.name;
        }
    }
}
/// <summary>
/// One save file, identified by version and a timestamp to the second; contents not passed in are
/// read from disk on first access.
/// </summary>
public class DataSnapshot
{
    Version mVersion;
    DateTime mTimeStamp;
    string mContents;

    public DataSnapshot(Version version, DateTime timestamp, string contents = null)
    {
        mVersion = version;
        mTimeStamp = timestamp;
        mContents = contents;
    }
    /// <summary>
    /// snapshot name format: {version},{yyyyMMddHHmmss}. example: 1.0,20150217182725
    /// </summary>
    public string SnapshotName
    {
        get
        {
            return mVersion + "," + mTimeStamp.ToString("yyyyMMddHHmmss");
        }
    }
    public string LocalAddress
    {
        get
        {
            // Files sit in SavePath with the .data extension that PopulateSnapshots scans for.
            return Path.Combine(DataStore.SavePath, SnapshotName) + ".data";
        }
    }
    public string Contents
    {
        get
        {
            // Null means not read yet; a missing or unreadable file throws from here, which Load
            // catches.
            if (mContents == null)
                LoadLocal();
            return mContents;
        }
    }
    public DateTime TimeStamp
    {
        get
        {
            return mTimeStamp;
        }
    }
    public Version Version
    {
        get
        {
            return mVersion;
        }
    }

    public void Purge()
    {
        // Any exception from the delete is ignored.
        try
        {
            File.Delete(LocalAddress);
        }
        catch { }
    }
    string SecretKey
    {
        get
        {
            // The key depends only on the timestamp, which PopulateSnapshots recovers from the
            // file name, so a listed snapshot can be decrypted without stored key data.
            return Crypt.GenerateKey(mTimeStamp.ToString("yyyyMMddHHmmss"), '0');
        }
    }
    void LoadLocal()
    {
        // Debug builds keep plain text and release builds encrypt, so files are not
        // interchangeable between the two kinds of build.
        if (Debug.isDebugBuild)
            mContents = File.ReadAllText(LocalAddress);
        else
            mContents = Crypt.Decrypt(File.ReadAllBytes(LocalAddress), SecretKey);
    }
    public void SaveLocal()
    {
        if (Debug.isDebugBuild)
            File.WriteAllText(LocalAddress, mContents);
        else
            File.WriteAllBytes(LocalAddress, Crypt.Encrypt(mContents, SecretKey));
    }
    public override string ToString()
    {
        return string.Format("Snapshot version {0} at {1} -> {2}", mVersion, mTimeStamp, SnapshotName);
    }
}
public class DataStore : MonoBehaviour
{
    #region Delegate Defintions
    public delegate void SnapshotPopulatedCallback();
    public delegate void SaveCallback(DataSnapshot snapshot);
    #endregion

    #region Member Variables
    const string VERSION = "Version";
    const string ROOT = "Root";
    const string PURGE_VERSION = "1.0";

    /// <summary>
    /// Order of this array is the order of LoadDefaults, Startup and SaveData calls; Clients
    /// follows it too.
    /// </summary>
    public DataClientInfo[] Nodes;

    List<DataSnapshot> mSnapshots = new List<DataSnapshot>();
    bool mSnapshotsPopulated = false;
    /// <summary>
    /// Last document read by Load or built by Save; ValidateData and Save's fallback read it, so
    /// Load must run before either.
    /// </summary>
    Dictionary<string, object> mLastLoadedData;
    List<IDataClient> mFailedValidators = new List<IDataClient>();
    /// <summary>
    /// Set by ShutDown; after it every Save returns without writing.
    /// </summary>
    bool mShutDown;
    #endregion
    #region Properties
    public IDataClient[] Clients
    {
        get
        {
            return Nodes.Select(node => node.Client).ToArray();
        }
    }
    public bool SnapshotsPopulated
    {
        get
        {
            return mSnapshotsPopulated;
        }
    }
    #endregion
    #region Events
    event SnapshotPopulatedCallback mOnSnapshotsPopulated;
    public event SnapshotPopulatedCallback OnSnapshotsPopulated
    {
        add
        {
            // Listeners added after population run at once; earlier ones are queued and run once
            // by PopulateSnapshots.
            if (mSnapshotsPopulated)
                value();
            else mOnSnapshotsPopulated += value;
        }
        remove
        {
            mOnSnapshotsPopulated -= value;
        }
    }
    public event SaveCallback OnSaved;
    #endregion
    #region Methods
    public DataSnapshot[] GetSnapshots(bool sortOnDate)
    {
        var result = mSnapshots.ToArray();
        if (sortOnDate)
        {
            // Newest first: a later timestamp compares as smaller.
            Array.Sort(result, (x, y) =>
            {
                if (x.TimeStamp < y.TimeStamp)
                    return 1;
                else if (x.TimeStamp > y.TimeStamp)
                    return -1;
                else return 0;
            });
        }
        return result;
    }
    public void PopulateSnapshots()
    {
        // While rescanning, new subscribers are queued until the list is rebuilt.
        mSnapshotsPopulated = false;

        if (!Directory.Exists(SavePath))
            Directory.CreateDirectory(SavePath);

        Version purgeVersion = new Version(PURGE_VERSION);

        mSnapshots.Clear();
        foreach (var file in Directory.GetFiles(SavePath, "*.data"))
        {
            try
            {
                // Name format is {version},{yyyyMMddHHmmss}; a name that fails to split or parse
                // throws, is skipped by the empty catch, and its file stays on disk unlisted.
                var split = Path.GetFileNameWithoutExtension(file).Split(',');
                Version version = new Version(split[0]);
                int year = int.Parse(split[1].Substring(0, 4));
                int month = int.Parse(split[1].Substring(4, 2));
                int day = int.Parse(split[1].Substring(6, 2));
                int hour = int.Parse(split[1].Substring(8, 2));
                int min = int.Parse(split[1].Substring(10, 2));
                int sec = int.Parse(split[1].Substring(12, 2));
                DateTime date = new DateTime(year, month, day, hour, min, sec);


                DataSnapshot snapshot = new DataSnapshot(version, date);
                // Snapshots older than version 1.0 are deleted from disk instead of listed.
                if (version < purgeVersion)
                {
                    File.Delete(snapshot.LocalAddress);
                }
                else
                    mSnapshots.Add(snapshot);

            }
            catch
            {
            }
        }

        mSnapshotsPopulated = true;

        // Queued listeners run once and are dropped; later subscribers are called directly by the
        // add accessor.
        if (mOnSnapshotsPopulated != null)
            mOnSnapshotsPopulated();

        mOnSnapshotsPopulated = null;
    }
    public void MigrateSnapshots()
    {
        // Runs only on an Android device, not in the editor.
        if (!(Application.platform == RuntimePlatform.Android && !Application.isEditor))
            return;

        // The .mc marker goes in the parent folder of the global pictures path with Pictures
        // swapped for Download; if it exists, migration has already run.
        string markerPath = AndroidHelpers.GlobalPicturesPath.Replace("Pictures", "Download");
        markerPath = Path.Combine(Path.GetDirectoryName(markerPath), ".mc");
        try
        {

            if (File.Exists(markerPath))
                return;
        }
        catch (Exception e)
        {
            Log.e("[DataStore] Exception while checking migrate: " + e);
        }
        try
        {
            if (!Directory.Exists(SavePath))
                Directory.CreateDirectory(SavePath);

            string oldPath = Path.Combine(Application.persistentDataPath, "DataStore");

            // Moves each .data file from the old persistent-data folder into SavePath, replacing
            // any file of the same name.
            foreach (var file in Directory.Exists(oldPath) ? Directory.GetFiles(oldPath, "*.data") : new string[0])
            {
                string newPath = Path.Combine(SavePath, Path.GetFileName(file));
                if (File.Exists(newPath))
                    File.Delete(newPath);
                File.Move(file, newPath);
            }

            // The marker is written only after every move succeeds, so any failure leaves it
            // absent and the next call tries again.
            File.Create(markerPath).Close();
        }
        catch (Exception e)
        {
            Log.e("[DataStore] Exception while migrating: " + e);
        }

    }
    public IDataClient[] FailedValidators
    {
        get
        {
            return mFailedValidators.ToArray();
        }
    }
    /// <summary>
    /// Load must run first, since this reads mLastLoadedData. Each call starts a fresh failure list.
    /// </summary>
    public bool ValidateData()
    {
        mFailedValidators.Clear();
        Version lastVersion = new Version((string)mLastLoadedData[VERSION]);
        var dict = mLastLoadedData[ROOT] as Dictionary<string, object>;
        foreach (var node in Nodes)
        {
            // Only clients that also implement IDataValidator are checked, and a validator whose
            // section is missing fails without being called.
            if (!node.IsValidatorToo)
                continue;

            if (!dict.ContainsKey(node.Name))
                mFailedValidators.Add(node.Client);
            else
            {
                if (!node.Validator.Validate(lastVersion, dict[node.Name] as Dictionary<string, object>))
                    mFailedValidators.Add(node.Client);
            }
        }

        return mFailedValidators.Count == 0;
    }
    public void Load(DataSnapshot snapshot, bool startupAfterLoad)
    {
        try
        {
            // A null snapshot, an unreadable file or bad JSON ends up here and falls back to an
            // empty document at version 0.0, so every client loads defaults.
            mLastLoadedData = JSON.ToDictionary(snapshot.Contents);
        }
        catch (Exception e)
        {
            if (snapshot != null)
                Log.ef("[DataStore] Load failed from {0} with exception {1}", snapshot.LocalAddress, e);

            mLastLoadedData = InitializeDataNode(new Version(0, 0));
        }

        Version lastVersion = new Version((string)mLastLoadedData[VERSION]);
        var dict = mLastLoadedData[ROOT] as Dictionary<string, object>;

        var loadedClients = new HashSet<string>();

        //First, we try to load everything we have. If we can't load, we revert to default.
        //This is to avoid accessing null methods/properties
        foreach (var entry in dict)
        {
            try
            {
                var entryValue = entry.Value as Dictionary<string, object>;
                if (entryValue == null)
                    throw new Exception("Empty data for key " + entry.Key);


                // Sections are matched to clients by GameObject name.
                var node = Nodes.FirstOrDefault(i => i.Name == entry.Key);
                //in case of a new game exe with an old data file, it crashes on null
                if (node == null)
                {
                    Log.ef("[DataStore] A data client with name {0} does not exist in cache", entry.Key);
                    continue;
                }
                node.Client.LoadData(lastVersion, entryValue);


                // A client counts as loaded only if LoadData finished without throwing; one that
                // threw part way still gets LoadDefaults below.
                loadedClients.Add(entry.Key);
            }
            catch (Exception e)
            {
                Log.ef("[DataStore] Exception while loading data client {0}\n{1}", entry.Key, e);
            }
        }

        //now we load defaults for those data client who couldn't load
        foreach (var node in Nodes)
        {
            if (!loadedClients.Contains(node.Name))
            {
                // An empty root means a fresh start, where defaults for every client are expected
                // and not logged.
                if (dict.Count > 0)
                    Log.df("[DataStore] No data for client {0}. Loading its default values instead", node.Name);
                node.Client.LoadDefaults();
            }
        }

        if (startupAfterLoad)
        {
            // Startup runs only after every client has data, in Nodes order; a failing Startup is
            // logged and the rest still run.
            foreach (IDataClient client in Clients)
                try
                {
                    client.Startup();
                }
                catch (Exception e)
                {
                    Log.ef("[DataStore] Client {0} had exception while startin up: {1}", client, e);
                }
        }

    }
    public static string SavePath
    {
        get
        {
            // Android devices store under internal storage; elsewhere, including the editor, under
            // persistentDataPath.
            if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
                return Path.Combine(AndroidHelpers.InternalStoragePath, "DataStore");
            else return Path.Combine(Application.persistentDataPath, "DataStore");
        }
    }
    public void Save()
    {
        if (mShutDown || GhostMode.Override)
            return;

        // The document is stamped with the running application version, which a later Load passes
        // to each client's LoadData and to validators.
        var node = InitializeDataNode(ProjectInfo.ApplicationVersion);
        var root = (node[ROOT] as Dictionary<string, object>);

        foreach (var client in Nodes)
        {
            try
            {
                var dict = new Dictionary<string, object>();
                client.Client.SaveData(ref dict);
                root[client.Name] = dict;
            }
            catch (Exception e)
            {
                // A client whose SaveData throws keeps its section from the last load or save;
                // with none, it is left out and gets defaults on the next load.
                var lastData = mLastLoadedData[ROOT] as Dictionary<string, object>;
                if (lastData.ContainsKey(client.Name))
                {
                    root[client.Name] = lastData[client.Name];
                    Log.ef("[DataStore] Exception while saving data for client {0}. Reverting to last loaded data.\n{1}", client.Name, e);
                }
                else
                {
                    Log.ef("[DataStore] Exception while saving data for client {0}. There is no previous data to revert to.\n{1}", client.Name, e);
                }
            }
        }

        // Becomes the fallback source for the next Save even if writing the file below fails.
        mLastLoadedData = node;
        DataSnapshot snapshot;
        try
        {
            // Each save creates a file named after the current second; older snapshots are not
            // removed here.
            snapshot = new DataSnapshot(ProjectInfo.ApplicationVersion, DateTime.Now, mLastLoadedData.ToJson(true));
            snapshot.SaveLocal();
        }
        catch (Exception e)
        {
            Log.e("[DataStore] Exception while writing contents to file: " + e);
            // On a write failure OnSaved is not raised.
            return;
        }

        if (OnSaved != null)
            OnSaved(snapshot);
    }
    Dictionary<string, object> InitializeDataNode(Version version)
    {
        return new Dictionary<string, object>() { { VERSION, version.ToString() }, { ROOT, new Dictionary<string, object>() } };
    }
    public void ShutDown()
    {
        // Deletes every snapshot and blocks all later saves from this store.
        mShutDown = true;
        Purge();
    }
    public static void Purge(bool log = true)
    {
        // The recursive delete and re-create leave an empty save folder; Directory.Delete throws
        // if SavePath does not exist yet.
        Directory.Delete(SavePath, true);
        Directory.CreateDirectory(SavePath);
        if (log)
            Log.d("[DataStore] offline player data purged");
    }
    #endregion
}
