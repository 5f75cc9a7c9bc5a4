/*
 * Reward display helpers. RewardTypeExtensions maps each reward type to the text suffix shown
 * after an amount. UIRewardManager shows a reward in the first inactive window of a fixed pool and
 * looks up its icon by enum value.
 */
using Dreams;
using System.Collections.Generic;
using UnityEngine;

public static class RewardTypeExtensions
{
    public static string Title(this RewardType self)
    {
        // Dictionary indexing throws KeyNotFoundException for a type that is not in the table.
        return Translations[self];
    }

    /// <summary>
    /// Each suffix begins with a space so it can be appended straight after a number.
    /// </summary>
    private static Dictionary<RewardType, string> Translations = new Dictionary<RewardType, string>()
    {
        { RewardType.NormalGem, " الماس"},
        { RewardType.SuperGem, " الماس"},
        { RewardType.SuperGold, " سکه"},
        { RewardType.NormalGold, " سکه"},
        { RewardType.Relic, " میراث"},
        { RewardType.PrestigePotion, " معجون رستگاری"},
        { RewardType.TournomentPoint, " امتیاز مسابقه"},
        { RewardType.GanjeGharoon, " گنج قارون"},
        { RewardType.PlayerAvavtar, " آواتار جدید"},
        { RewardType.BigNaderTreasurePerk, " گنج نادر بزرگ"},
        { RewardType.NaderTreasurePerk, " گنج نادر"},
        { RewardType.PowerOfHoldingPerk, " قدرت نگه داشتن"},
        { RewardType.KillThemAllPerk, " قتل عام"},
        { RewardType.HeroesNeverDiePerk, " قهرمانان نمی میرند"},
        { RewardType.EventScore, "  امتیاز رویداد"},
    };
}
public class UIRewardManager : MonoBehaviour
{
    public RewardWindow[] RewardWindow;

    public Sprite[] Image;

    public void ShowReward(RewardType rewardType, float time, string typeText)
    {
        // If every window is already active, the reward is not shown at all.
        foreach (var item in RewardWindow)
        {
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                item.ShowReward(rewardType, time, typeText);
                break;
            }
        }
    }

    public Sprite RewardIcon(RewardType type)
    {
        // The Image array must follow the enum's integer order; for example, a type whose value is
        // 3 uses Image[3].
        return Image[(int)type];
    }
}
