/*
 * Runs Initialize on every SocialContent reward in Awake, and saves which entries are claimed as a
 * list of their array indexes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialNetWorkManager : Singleton<SocialNetWorkManager>, IDataClient
{
    public SocialContent[] SocialNetworks;

    private void Awake()
    {
        foreach (var item in SocialNetworks)
        {
            item.Initialize();
        }
    }
    #region IDataClient implementation

    void IDataClient.LoadDefaults()
    {
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        // The saved indexes are read back as positions in SocialNetworks, so the array order must
        // match the order used when the data was saved.
        List<object> Claims = data["Claims"] as List<object>;
        for (int i = 0; i < Claims.Count; i++)
        {
            SocialNetworks[(int)Claims[i]].Claim();
        }
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        List<object> ClaimList = new List<object>();
        for (int i = 0; i < SocialNetworks.Length; i++)
        {
            if (SocialNetworks[i].Claimed)
                ClaimList.Add(i);
        }
        data["Claims"] = ClaimList;
    }

    void IDataClient.Startup()
    {
    }

    #endregion
}
