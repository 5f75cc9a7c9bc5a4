using UnityEngine.UI;

/// <summary>
/// The statistics window: one value text per StatisticType, indexed by the enum's ordinal.
/// </summary>
public class UiStatistic : UIWindow
{
    public Text[] Values;

    void OnEnable()
    {
        for (int i = 0; i < Values.Length; i++)
        {
            Values[i].text = Statistic.GetValueString((StatisticType)i);
        }
    }
}
