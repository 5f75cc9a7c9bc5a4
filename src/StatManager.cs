using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Manages all the bonuses that apply to the gameplay aspects either through Relics, Skills or Upgrades
/// <para>
/// The source supplying these bonuses will enlist themselves as stat providers using this manager.
/// OwnerStats is what identifies the bonus provider through the game
/// </para>
/// </summary>
public class StatManager : Singleton<StatManager>
{
    private Dictionary<BonusCategory, List<BonusDetail>> mActiveStats = new Dictionary<BonusCategory, List<BonusDetail>>();
    private Dictionary<BonusCategory, float> mStatCache = new Dictionary<BonusCategory, float>();

    /// <summary>
    /// Every category gets an entry up front, so the lookups below never miss a defined category.
    /// </summary>
    protected StatManager()
    {
        foreach (BonusCategory category in Enums.ValuesOf<BonusCategory>())
        {
            mStatCache[category] = 0f;
            mActiveStats[category] = new List<BonusDetail>();
        }
    }

    public static void AddStat(object owner, BonusCategory type, float amount)
    {
        // The two memory categories keep their amount as given. Every other amount is a
        // percentage, so 25 becomes 0.25.
        if (type == BonusCategory.ArtifactStageMemory || type == BonusCategory.ArtifactArashLevelMemory)
            amount = amount;
        else
            amount = amount * 0.01f;

        Instance.mActiveStats[type].Add(new BonusDetail(owner, amount));
        // The cache keeps each category's sum, so GetStat needs no loop. Remove subtracts the same
        // scaled value.
        Instance.mStatCache[type] += amount;

        // A zero amount is still recorded and is only logged.
        if (amount == 0)
        {
            Log.ef("[StatManager] Empty stat for owner: {0} and type {1}", owner, type);
        }
    }

    public static void AddStat(object owner, BonusStat stat)
    {
        AddStat(owner, stat.Category, stat.Amount);
    }

    /// <summary>
    /// Removes all the stat that the specified owner is currently enlisted.
    /// </summary>
    /// <param name="owner"></param>
    public static void Remove(object owner)
    {
        foreach (var category in Instance.mActiveStats)
        {
            BonusDetail bonus;
            // Owners are matched by reference, and every entry of the owner is removed from every
            // category.
            while ((bonus = category.Value.FirstOrDefault(item => item.Owner == owner)) != null)
            {
                category.Value.Remove(bonus);
                // Float subtraction can leave a tiny residue instead of an exact 0.
                Instance.mStatCache[category.Key] -= bonus.Stat;
            }
        }
    }

    public static float GetStat(BonusCategory type)
    {
        return Instance.mStatCache[type];
    }

    public static IEnumerator PrintStatsOneByOne()
    {
        var stats = Instance.mActiveStats;
        foreach (var statList in stats)
        {
            // Walks a copy, since the list may change during the frames this yields.
            foreach (var stat in statList.Value.ToList())
            {
                Log.df("Owner: {0}, {1}: {2}", stat.Owner, statList.Key, stat.Stat);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private class BonusDetail
    {
        private float mStat;
        private object mOwner;
        public BonusDetail(object owner, float stat)
        {
            mOwner = owner;
            mStat = stat;
        }

        public float Stat { get { return mStat; } }
        public object Owner { get { return mOwner; } }

        public override string ToString()
        {
            return mOwner.ToString() + " (" + mStat + ")";
        }
    }
}
