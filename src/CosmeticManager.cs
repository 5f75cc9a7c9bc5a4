/*
 * Keeps the cosmetics of each type and unlocks them when the stage level or prestige count reaches
 * each item's threshold. It adds their stat bonuses and shows them either by toggling a GameObject
 * or by swapping the body material. Start groups the serialized arrays by type, encrypts their
 * prices through SetType and subscribes to stage changes, and the IDataClient methods depend on
 * those groups. LoadDefaults or LoadData fill the unlocked and applied caches, and SaveData writes
 * the current state by item name. Startup replays the caches, unlocking and applying items without
 * raising the unlock event.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class CosmeticManager : Singleton<CosmeticManager>, IDataClient
{
    public Renderer ArashBody;
    public Cosmetic[] Kaman;
    public Cosmetic[] Kolah;
    public Cosmetic[] RadeTir;
    public Cosmetic[] MochBand;
    public Cosmetic[] Lebas;
    public Cosmetic[] HaleNoor;

    /// <summary>
    /// Filled in Start. The loops over Enums.ValuesOf index it directly, so each enum value they
    /// see needs an entry.
    /// </summary>
    private Dictionary<CosmeticType, Cosmetic[]> mCosmetics = new Dictionary<CosmeticType, Cosmetic[]>();
    private Dictionary<CosmeticType, BonusCategory> mCategoriesForCosmetics = new Dictionary<CosmeticType, BonusCategory>();
    /// <summary>
    /// Written only by LoadDefaults and LoadData, and read by Startup.
    /// </summary>
    private Dictionary<CosmeticType, List<Cosmetic>> mCachedUnlockedCosmetics = new Dictionary<CosmeticType, List<Cosmetic>>();
    private Dictionary<CosmeticType, Cosmetic> mCachedAppliedCosmetic = new Dictionary<CosmeticType, Cosmetic>();

    public delegate void CosmeticCallback(Cosmetic cosmetic);
    public event CosmeticCallback OnUnlocked;
    public event CosmeticCallback OnPreview;
    public event CosmeticCallback OnEquipped;

    // Use this for initialization
    void Start()
    {
        mCosmetics[CosmeticType.Kaman] = Kaman;
        mCosmetics[CosmeticType.Kolah] = Kolah;
        mCosmetics[CosmeticType.RadeTir] = RadeTir;
        mCosmetics[CosmeticType.MochBand] = MochBand;
        mCosmetics[CosmeticType.Lebas] = Lebas;
        mCosmetics[CosmeticType.HaleNoor] = HaleNoor;
        foreach (KeyValuePair<CosmeticType, Cosmetic[]> cosmeticListPair in mCosmetics)
        {
            foreach (Cosmetic item in cosmeticListPair.Value)
            {
                // SetType also encrypts the price in place, so each cosmetic must pass through
                // here once before any GetPrice call.
                item.SetType(cosmeticListPair.Key);
            }
        }

        mCategoriesForCosmetics[CosmeticType.Kaman] = BonusCategory.AllDamage;
        mCategoriesForCosmetics[CosmeticType.Kolah] = BonusCategory.StageGold;
        mCategoriesForCosmetics[CosmeticType.RadeTir] = BonusCategory.TapDamage;
        mCategoriesForCosmetics[CosmeticType.MochBand] = BonusCategory.CriticalMultiplier;
        mCategoriesForCosmetics[CosmeticType.Lebas] = BonusCategory.HeadShotChance;
        mCategoriesForCosmetics[CosmeticType.HaleNoor] = BonusCategory.CriticalChance;

        // A null previous stage marks the first stage load. That load is treated as loading, so no
        // OnUnlocked event fires for items already earned.
        GameManager.Instance.OnStageChanged += (Stage prevStage, Stage newStage) => CheckForNewCosmetics(prevStage == null);
    }

    public Cosmetic[] GetCosmetics(CosmeticType type)
    {
        return mCosmetics[type];
    }

    /// <summary>
    /// For each locked item, GetPrice is compared with the progress for its condition. For example,
    /// a StageLevel item priced 50 unlocks once the current stage level is 50 or more. Items with
    /// other conditions, such as None, are never unlocked here.
    /// </summary>
    public void CheckForNewCosmetics(bool IsLoading = false)
    {
        int level = GameManager.CurrentStage.Level;

        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            foreach (Cosmetic item in mCosmetics[type])
            {
                if (item.State == CosmeticState.Locked)
                {
                    switch (item.ConditionType)
                    {
                        case ConditionType.PrestigeCount:
                            if (AchievementManager.GetProgress(AchievementType.PrestigeCount) >= item.GetPrice())
                            {
                                Unlock(item, IsLoading);
                            }
                            break;
                        case ConditionType.StageLevel:
                            if (level >= item.GetPrice())
                            {
                                Unlock(item, IsLoading);
                            }
                            break;
                    }
                }
            }
        }
    }

    public void Unlock(Cosmetic cosmetic, bool isLoading = false)
    {
        cosmetic.Unlock();

        // Condition None marks default cosmetics, which give no stat bonus. Other items add
        // Percent to the bonus category of their type, and then attack values are recomputed.
        if (cosmetic.ConditionType != ConditionType.None)
        {
            StatManager.AddStat(cosmetic, mCategoriesForCosmetics[cosmetic.Type], cosmetic.Percent);
            GameManager.Instance.UpdateAttackParameters();
        }

        if (!isLoading)
        {
            if (OnUnlocked != null)
            {
                OnUnlocked(cosmetic);
            }
        }
    }

    private void ChangeCosmeticVisibility(Cosmetic cosmetic, bool isActive)
    {
        // GameObject cosmetics are shown or hidden. Anything else is used as a Material, which is
        // only assigned when shown, so the next item shown replaces it.
        if (cosmetic.CosmeticOject is GameObject)
        {
            (cosmetic.CosmeticOject as GameObject).SetActive(isActive);
        }
        else
        {
            if (isActive)
            {
                ArashBody.material = cosmetic.CosmeticOject as Material;
            }
        }
    }

    public void Preview(Cosmetic cosmetic)
    {
        // Only items of the same type are touched: the given one is shown and its siblings are
        // hidden, without changing any equip state.
        foreach (Cosmetic item in mCosmetics[cosmetic.Type])
        {
            ChangeCosmeticVisibility(item, item == cosmetic);
        }

        if (OnPreview != null)
        {
            OnPreview(cosmetic);
        }
    }

    public void UndoPreviews()
    {
        // Restores the display of every type to its equipped item and raises OnPreview for each
        // equipped one.
        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            foreach (Cosmetic item in mCosmetics[type])
            {
                ChangeCosmeticVisibility(item, item.IsEquipped);
                if (item.IsEquipped) {
                    if (OnPreview != null)
                    {
                        OnPreview(item);
                    }
                }
            }
        }
    }

    public void Apply(Cosmetic cosmetic, bool isLoading = false)
    {
        // Locked items are skipped, so a locked target is not marked equipped even though Preview
        // still shows it.
        foreach (Cosmetic item in mCosmetics[cosmetic.Type])
        {
            if (item.IsUnlocked)
            {
                item.SetEquipped(item == cosmetic);
            }
        }

        Preview(cosmetic);

        if (OnEquipped != null)
        {
            OnEquipped(cosmetic);
        }
    }

    #region IDataClient implementation

    void IDataClient.LoadDefaults()
    {
        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            List<Cosmetic> cached = new List<Cosmetic>();
            foreach (Cosmetic item in mCosmetics[type])
            {
                // Condition None items count as owned from the start. The first of them in each
                // type becomes the applied one, and a type with none throws.
                if (item.ConditionType == ConditionType.None)
                {
                    cached.Add(item);
                }
            }

            mCachedUnlockedCosmetics[type] = cached;

            if (cached.Count > 0)
            {
                mCachedAppliedCosmetic[type] = cached[0];
            }
            else
            {
                throw new Exception("[CosmeticManager] no cached applied cosmetic for type " + type);
            }
        }
    }

    void IDataClient.LoadData(Version serializationVersion, System.Collections.Generic.Dictionary<string, object> data)
    {
        // Both entries map a type name to saved item names: a list for Unlocked, and a single name
        // for Equipped.
        Dictionary<string, object> equippedDic = data["Equipped"] as Dictionary<string, object>;
        Dictionary<string, object> unlockedDic = data["Unlocked"] as Dictionary<string, object>;
        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            List<Cosmetic> unlockedCosmetics = new List<Cosmetic>();

            if (unlockedDic.ContainsKey(type.ToString()))
            {
                List<object> unlocked = unlockedDic[type.ToString()] as List<object>;
                foreach (object item in unlocked)
                {
                    // Saved names are matched against Name, and names with no matching item are
                    // dropped.
                    Cosmetic cosmetic = mCosmetics[type].FirstOrDefault(c => c.Name == (string)item);
                    if (cosmetic != null)
                    {
                        unlockedCosmetics.Add(cosmetic);
                    }
                }
            }

            mCachedUnlockedCosmetics[type] = unlockedCosmetics;

            if (equippedDic.ContainsKey(type.ToString()))
            {
                Cosmetic equippedCosmetic = mCosmetics[type].FirstOrDefault(c => c.Name == (string)equippedDic[type.ToString()]);
                if (equippedCosmetic != null) {
                    mCachedAppliedCosmetic[type] = equippedCosmetic;
                }
            }
        }
    }

    void IDataClient.SaveData(ref System.Collections.Generic.Dictionary<string, object> data)
    {
        Dictionary<string, object> appliedCosmeticDic = new Dictionary<string, object>();
        Dictionary<string, object> unlockedCosmeticDic = new Dictionary<string, object>();

        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            Cosmetic appliedCosmetic = null;
            List<object> unlocked = new List<object>();
            foreach (Cosmetic item in mCosmetics[type])
            {
                // Condition None items are written as unlocked even while their state is Locked.
                if (item.IsUnlocked || item.ConditionType == ConditionType.None)
                {
                    unlocked.Add(item.Name);
                }
                if (item.IsEquipped)
                {
                    appliedCosmetic = item;
                }
            }

            unlockedCosmeticDic[type.ToString()] = unlocked;
            // When nothing is equipped, the first condition None item is saved as equipped.
            appliedCosmeticDic[type.ToString()] = appliedCosmetic == null ? mCosmetics[type].First(c => c.ConditionType == ConditionType.None).Name : appliedCosmetic.Name;
        }

        data["Unlocked"] = unlockedCosmeticDic;
        data["Equipped"] = appliedCosmeticDic;
    }

    void IDataClient.Startup()
    {
        foreach (CosmeticType type in Enums.ValuesOf<CosmeticType>())
        {
            // Passing isLoading as true re-adds stat bonuses without raising OnUnlocked.
            foreach (Cosmetic item in mCachedUnlockedCosmetics[type])
            {
                Unlock(item, true);
            }

            if (mCachedAppliedCosmetic.ContainsKey(type))
            {
                Apply(mCachedAppliedCosmetic[type], true);
            }
            else
            {
                Apply(mCachedAppliedCosmetic[type], false);
            }
        }
    }
    #endregion
}
