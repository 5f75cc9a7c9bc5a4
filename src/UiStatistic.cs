using UnityEngine.UI;

/// <summary>
/// The statistics window: one value text per StatisticType, indexed by the enum's ordinal.
/// </summary>
public class UiStatistic : UIWindow
{
    public Text[] Values;

    void OnEnable()
    {
        Singleton<GameManager>.Instance.CalculateAllHeroesLevel();
        Statistic.Set(StatisticType.TotalHeroLevel, Singleton<GameManager>.Instance.AllHeroesLevel);
        // As a percentage, as the game shows its chances.
        Statistic.Set(StatisticType.CriticalChance, System.Math.Round(100 * Singleton<Arash>.Instance.CriticalChance, 2));
        Statistic.Set(StatisticType.CriticalMultyplier, Singleton<Arash>.Instance.CriticalMultiplier);
        Statistic.Set(StatisticType.TotalGoldMultiplier, Wave.GoldMultiplier);
        for (int i = 0; i < Values.Length; i++)
        {
            Values[i].text = Statistic.GetValueString((StatisticType)i);
        }
    }
}
