/*
 * Tracks a running value for each achievement type, plus a list of thresholds built in Start from
 * the inspector's Achievements array. RecordProgress and SetProgress update the value and unlock
 * every threshold it now meets, raising OnAchievementReady once for each. RewardClaimed marks one
 * threshold as paid and raises OnAchievementRewarded. Both dictionaries are static and shared by
 * every instance, and Start must fill them before any progress is recorded or data is loaded.
 * Startup raises the ready event again for each type that has unclaimed rewards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AchievmentData
{
	public AchievementType Type;
    public Number[] AchievementConditions;
}

public class AchievementLimit
{
    public double Limit;
    public bool Unlocked;
    public bool Rewarded;
}

public class AchievementManager : Singleton<AchievementManager>, IDataClient
{
	public AchievmentData[] Achievements;
	
	private static Dictionary<AchievementType, double> mValues = new Dictionary<AchievementType, double>();
    /// <summary>
    /// Thresholds in configured order; a threshold's position is the index that the reward and
    /// index methods use.
    /// </summary>
    private static Dictionary<AchievementType, List<AchievementLimit>> mLimits = new Dictionary<AchievementType, List<AchievementLimit>>();

    public delegate void AchievementReadyCallback(AchievementType type, bool isLoading);
    public static event AchievementReadyCallback OnAchievementReady;

    public delegate void AchievementRewardedCallback(AchievementType type);
    public static event AchievementRewardedCallback OnAchievementRewarded;

    public static void RecordProgress(AchievementType type, double value)
    {
        // The key must exist from Start; the indexer throws KeyNotFoundException for a type that
        // was not configured.
        mValues[type] += value;
        CheckForNewAchievements(type);
    }

    public static void SetProgress(AchievementType type, double value)
    {
        mValues[type] = value;
        CheckForNewAchievements(type);
    }

    static private void CheckForNewAchievements(AchievementType type)
    {
        // Several thresholds can unlock in one call: with limits 10 and 100, a jump from 5 to 150
        // raises two events.
        foreach (AchievementLimit limit in mLimits[type])
        {
            if (mValues[type] >= limit.Limit && !limit.Unlocked)
            {
                limit.Unlocked = true;
                FireAchievementReady(type, false);
            }
        }
    }

    private static void FireAchievementReady(AchievementType type, bool isLoading)
    {
        if (OnAchievementReady != null)
        {
            OnAchievementReady(type, isLoading);
        }
    }

    public void RewardClaimed(AchievementType type, int index)
    {
        // Marks the threshold by index without checking whether it is unlocked.
        mLimits[type][index].Rewarded = true;

        if (OnAchievementRewarded != null)
        {
            OnAchievementRewarded(type);
        }
    }

    public static double GetProgress(AchievementType type)
    {
        return mValues[type];
    }

    public AchievementLimit[] GetAchievementLimits(AchievementType type)
    {
        return mLimits[type].ToArray();
    }

    public int GetUnlockedIndex(AchievementType type)
    {
        List<AchievementLimit> limits = mLimits[type];
        // Scans from the end, so it returns the highest unlocked index, or -1 when none is
        // unlocked.
        for (int i = limits.Count - 1; i >= 0; i--)
        {
            if (limits[i].Unlocked)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetRewardIndex(AchievementType type)
    {
        List<AchievementLimit> limits = mLimits[type];
        for (int i = limits.Count - 1; i >= 0; i--)
        {
            if (limits[i].Rewarded)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetCountOfUnclaimedRewards()
    {
        int count = 0;
        foreach (AchievementType type in mValues.Keys)
        {
            // Example: unlocked up to index 3 and rewarded up to 1 counts 2; with nothing rewarded
            // it counts 3 - (-1) = 4. The result is clamped to 0 when claims run ahead of unlocks.
            count += Mathf.Max(0, GetUnlockedIndex(type) - GetRewardIndex(type));
        }
        return count;
    }

    public int GetGemReward(int achievementIndex)
    {
        // Fixed gem amounts by threshold index; any index past 4 gives 0.
        switch (achievementIndex)
        {
            case 0: return 5;
            case 1: return 15;
            case 2: return 25;
            case 3: return 100;
            case 4: return 200;
            default: return 0;
        }
    }

	void Start()
    {
        foreach (AchievmentData data in Achievements)
        {
            // Resets each configured type to zero with fresh thresholds, replacing any earlier
            // entries.
            mValues[data.Type] = 0;

            List<AchievementLimit> limits = new List<AchievementLimit>();
            foreach (Number value in data.AchievementConditions)
            {
                AchievementLimit limit = new AchievementLimit();
                // The Number is converted to double when assigned to the field.
                limit.Limit = value;
                limit.Unlocked = false;
                limit.Rewarded = false;
                limits.Add(limit);
            }
            mLimits[data.Type] = limits;
        }
    }

    #region IDataClient Implementation

    void IDataClient.LoadDefaults()
    {
    }

    void IDataClient.LoadData(System.Version serializationVersion, Dictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> kvp in data)
        {
            // Keys are the enum names that SaveData writes; the type must already be in mLimits
            // from Start.
            AchievementType type = Enums.Parse<AchievementType>(kvp.Key);

            Dictionary<string, object> achievementData = kvp.Value as Dictionary<string, object>;
            double value = Number.Deserialize((string)achievementData["Value"]);
            List<object> unlocks = achievementData["Unlocks"] as List<object>;
            List<object> claims = achievementData["Claims"] as List<object>;

            mValues[type] = value;
            
            List<AchievementLimit> limits = mLimits[type];
            // Loops over the configured count, so each saved list needs at least that many
            // entries.
            for (int i = 0; i < limits.Count; i++)
            {
                limits[i].Unlocked = (bool)unlocks[i];
                limits[i].Rewarded = (bool)claims[i];
            }
        }
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        foreach (AchievementType type in mValues.Keys)
        {
            List<object> unlocks = new List<object>();
            List<object> claims = new List<object>();

            List<AchievementLimit> limits = mLimits[type];
            for (int i = 0; i < limits.Count; i++)
            {
                unlocks.Add(limits[i].Unlocked);
                claims.Add(limits[i].Rewarded);
            }

            Dictionary<string, object> achievementData = new Dictionary<string, object>();
            // The value is stored as a string, which matches the string cast in LoadData.
            achievementData["Value"] = Number.Serialize(mValues[type]);
            achievementData["Unlocks"] = unlocks;
            achievementData["Claims"] = claims;

            data[type.ToString()] = achievementData;
        }
    }

    void IDataClient.Startup()
    {
        foreach (AchievementType type in mValues.Keys)
        {
            // isLoading true tells listeners the event comes from restoring saved data.
            if (GetUnlockedIndex(type) > GetRewardIndex(type))
            {
                FireAchievementReady(type, true);
            }
        }
    }

    #endregion
}
