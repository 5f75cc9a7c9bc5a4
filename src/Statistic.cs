using System;
using System.Collections.Generic;

/// <summary>
/// Rember all the records and refresh them again.
/// </summary>
public class Statistic : Singleton<Statistic>, IDataClient
{
    /// <summary>
    /// This is static, so every instance shares the same records.
    /// </summary>
    private static Dictionary<StatisticType, double> mStats = new Dictionary<StatisticType, double>();

    // We need to instantiate the records since we say we are sure that all are defined to be non null

    /// <summary>
    /// Update the records if new one is better
    /// </summary>
    /// <param name="type">StatisticType</param>
    /// <param name="value">Record</param>
    public static void RecordIfHighest(StatisticType type, double value)
    {
        // Reading before LoadDefaults or LoadData throws KeyNotFoundException, and the same holds
        // for Increase.
        if (value > mStats[type])
        {
            mStats[type] = value;
        }
    }
    /// <summary>
    /// Increase a number by an amount
    /// </summary>
    /// <param name="type">StatisticType</param>
    /// <param name="amount">Increasment value</param>
    public static void Increase(StatisticType type, double amount)
    {         
        mStats[type] += amount;
    }
    /// <summary>
    ///  Get a statistcType as string MathHelper.GetTimeStringWithoutTicks
    ///converts any number to shori-Lite easy to read infornam,
    ///Prettys it
    /// </summary>
    /// <param name="type">StatisticType</param>
    /// <returns>StatisticType as string</returns>
    public static string GetValueString(StatisticType type)
    {
        switch (type)
        {
            case StatisticType.TotalWaveKill:
            case StatisticType.TotalBossKill:
            case StatisticType.TotalGoldenCart:
            case StatisticType.HighestStage:
            case StatisticType.Relics:
            case StatisticType.TotalCritical:
            case StatisticType.TotalHeadShot:
                // Counts are shown as whole numbers, with the fraction cut off.
                return ((int)mStats[type]).ToString();

            case StatisticType.PlayTime:
                // The value is passed as a float, so very large totals lose precision.
                return MathHelper.GetTimeStringWithoutTicks((float)mStats[type]);

            default:
                return Number.ToString(mStats[type]);
        }
    }
    /// <summary>
    /// Sets a statistic whose value the game keeps elsewhere.
    /// </summary>
    public static void Set(StatisticType type, double value)
    {
        mStats[type] = value;
    }
    public static int GetValueInt(StatisticType type)
    {
        return (int)mStats[type];
    }
    #region IDataClient implementation
    void IDataClient.LoadDefaults()
    {
        //foreach statistic as type create the record and asign 0 to it
        foreach (StatisticType type in Enums.ValuesOf<StatisticType>())
        {
            mStats[type] = 0.0;
        }
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        foreach (StatisticType type in Enums.ValuesOf<StatisticType>())
        {
            // Keys are the enum names, and a missing key loads as 0. A value added to
            // StatisticType therefore still loads from an older save.
            mStats[type] = (data.ContainsKey(type.ToString()) ? Number.Deserialize(data[type.ToString()] as string) : 0.0);
        }
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        foreach (StatisticType type in Enums.ValuesOf<StatisticType>())
        {
            // Renaming a StatisticType member changes its key, and its old saved value then loads
            // as 0.
            data[type.ToString()] = Number.Serialize(mStats[type]);
        }
    }

    void IDataClient.Startup()
    {
        // Counts one per launch.
        Increase(StatisticType.AppLunched, 1);
    }
    #endregion
}
