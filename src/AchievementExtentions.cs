/*
 * Maps each achievement type to a fixed help text through a switch. Any type without a case falls
 * through to the default text returned after the switch.
 */
using UnityEngine;

public static class AchievementExtentions
{
    public static string GetHelpText(this AchievementType type)
    {
        switch (type)
        {
            case AchievementType.DestroyedWaves: return "موج شکست بده";
            case AchievementType.CoinCollect: return "پول جمع کن";
            case AchievementType.StageLevel: return "مرحله رد کن";
            case AchievementType.RelicCount: return "عدد میراث جمع کن";
            case AchievementType.ArtifactCount: return "عدد عطیقه جمع کن";
            case AchievementType.TotalHeroDPSCount: return "قدرتت رو افزایش بده";
            case AchievementType.KilledBoss: return "رییس نابود کن";
            case AchievementType.TapCount: return "روی صفحه بزن";
            case AchievementType.PrestigeCount: return "رستگاری ";
            case AchievementType.HeroUpgradeCount: return "بار قهرمانان رو آپگرید کن";
            case AchievementType.GetChestCount: return "ارابه طلایی بگیر";
            case AchievementType.IntractiveRewards: return "بار از پری جایزه بگیر";
            case AchievementType.UseKamandaranSpell: return "بار از کمانداران استفاده کن";
            case AchievementType.CriticalCount: return "ضربه سهمگین بزن";
            case AchievementType.HeadShotCount: return "شلیک به سر";
        }
        // Reached only by types that have no case above.
        return "بدون متن توضیحی";
    }
}
