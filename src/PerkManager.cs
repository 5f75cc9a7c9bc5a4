/*
 * Singleton that owns every Perk component under its GameObject, relays perk charge, activation
 * and deactivation notices as events, and keeps a purchase count per perk type. Save data nests
 * one dictionary per perk under the perk's Name, with the purchase count stored in it as
 * "Purchases". Load, save and startup calls are passed down to each perk in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PerkManager : Singleton<PerkManager>, IDataClient
{
    public delegate void PerkStateChanged(Perk perk);

    public event PerkStateChanged OnCharged;
    public event PerkStateChanged OnActivated;
    public event PerkStateChanged OnDeActivated;

    #region Static Properties and Functions

    /// <summary>
    /// Order follows the child hierarchy returned by GetComponentsInChildren; code that indexes
    /// this array by position depends on that order.
    /// </summary>
    public static Perk[] Perks { get { return Singleton<PerkManager>.Instance.mPerks; } }

    #endregion

    public void PerkCharged(Perk perk)
    {
        // Copying the delegate before the null check keeps a listener removed in between from
        // causing a null invocation.
        var perkCharged = this.OnCharged;
        if (perkCharged != null)
            perkCharged(perk);
    }

    public void PerkPurchased(Perk perk)
    {
        // The type's entry must already exist, as LoadDefaults or LoadData create it; otherwise
        // the dictionary indexer throws.
        mPurchaseCount[perk.Type]++;
    }

    public void PerkActive(Perk perk)
    {
        var perkActivated = this.OnActivated;
        if (perkActivated != null)
            perkActivated(perk);
    }

    public void PerkDeActive(Perk perk)
    {
        var perkDeActivated = this.OnDeActivated;
        if (perkDeActivated != null)
            perkDeActivated(perk);
    }

    /// <summary>
    /// Filled in Start, and the data-client methods loop over it, so they rely on Start having run
    /// first.
    /// </summary>
    private Perk[] mPerks;

    private Dictionary<Perks, int> mPurchaseCount = new Dictionary<Perks, int>();

    // Use this for initialization
    private void Start()
    {
        // Load all perks;
        mPerks = GetComponentsInChildren<Perk>();
    }

    public static Perk GetPerk(Perks perkType)
    {
        // First throws InvalidOperationException when no child perk has the requested type.
        return Singleton<PerkManager>
            .Instance
                .mPerks
                    .First(perk => perk.Type == perkType);
    }

    #region IDataClient Implementation

    void IDataClient.LoadDefaults()
    {
        foreach (var perk in mPerks)
            perk.AsDataClient.LoadDefaults();

        // Seeds a zero count for every enum value, including types with no perk component.
        foreach (var perk in Enums.ValuesOf<Perks>())
            mPurchaseCount[perk] = 0;
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        foreach (var perk in mPerks)
            if (data.ContainsKey(perk.Name))
            {
                var perkData = data[perk.Name] as Dictionary<string, object>;
                perk.AsDataClient.LoadData(serializationVersion, perkData);
                // Entries without a "Purchases" key count as zero purchases.
                mPurchaseCount[perk.Type] = perkData.ContainsKey("Purchases") ? (int)perkData["Purchases"] : 0;
            }
            else
            {
                Log.df("[PerkManager] Data for perk {0} is not found in the loaded cache", perk.Name);
                // A perk missing from the loaded data falls back to defaults so it still has
                // cached state for Startup.
                perk.AsDataClient.LoadDefaults();
                mPurchaseCount[perk.Type] = 0;
            }
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        foreach (var perk in mPerks)
        {
            var childData = new Dictionary<string, object>();
            perk.AsDataClient.SaveData(ref childData);
            // Written after the perk's own SaveData so it ends up in the same per-perk dictionary.
            childData["Purchases"] = mPurchaseCount[perk.Type];
            data[perk.Name] = childData;
        }
    }

    void IDataClient.Startup()
    {
        foreach (var perk in mPerks)
            perk.AsDataClient.Startup();
    }

    #endregion
}
