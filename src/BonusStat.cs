/*
 * Pairs a bonus category with an amount, and maps each category to the text shown after that
 * amount. Description reads the text straight from the static Translations table, with no fallback
 * for a category that has no entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A bonus of Amount percent in one category, as artifacts and hero abilities grant it. The two
/// memory categories count stages and levels rather than percent.
/// </summary>
[Serializable]
public class BonusStat
{
    /// <summary>
    /// Picks which bonus the amount applies to, and is also the key Description looks up in
    /// Translations.
    /// </summary>
    public BonusCategory Category;
    /// <summary>
    /// Kept as a float; nothing here clamps or rounds it, so formatting it for display is up to the
    /// caller.
    /// </summary>
    public float Amount;
}

/// <summary>
/// Description is called as an extension, for example category.Description(), on any BonusCategory
/// value.
/// </summary>
public static class BonusCategoryExtensions
{
    /// <summary>
    /// Display text for a bonus, shown after its amount ("10 %" + text); Description throws for a
    /// category missing here.
    /// </summary>
    public static string Description(this BonusCategory self)
    {
        // The Dictionary indexer throws KeyNotFoundException when the category has no entry,
        // rather than returning an empty text.
        return Translations[self];
    }

    /// <summary>
    /// Filled once for the type by the static field initializer. Every text begins with a space, so
    /// it can be appended directly after the formatted amount. Several categories share one text
    /// (AllDamage and ArtifactAllDamage, for instance), so the text alone does not tell which
    /// source granted the bonus.
    /// </summary>
    static Dictionary<BonusCategory, string> Translations = new Dictionary<BonusCategory, string>()
    {
        { BonusCategory.AllDamage, " افزایش قدرت کلی" },
        { BonusCategory.HeroDPS, " افزایش قدرت قهرمان" },
        { BonusCategory.TapDamage, " افزایش قدرت آرش" },
        { BonusCategory.ArtifactUpgradeCostReduction, " کاهش هزینه ارتقا" },
        { BonusCategory.TotalHeroDPSAddToDPT, " از قدرت قهرمانان به ضربه آرش" },
        { BonusCategory.CriticalChance, " افزایش شانس ضربه سهمگین" },
        { BonusCategory.CriticalMultiplier, " افزایش قدرت ضربه سهمگین" },
        { BonusCategory.HeadShotChance, " افزایش شانس شلیک به سر" },
        { BonusCategory.StageGold, " افزایش درامد" },
        { BonusCategory.AllDamageAgainstBoss, " افزایش قدرت در برابر رییس" },
        { BonusCategory.GoldenCartMultyplier, " افزایش سکه ارابه طلایی" },
        { BonusCategory.ArtifactAllDamage, " افزایش قدرت کلی" },
        { BonusCategory.ArtifactTapDamage, " افزایش قدرت آرش" },
        { BonusCategory.ArtifactCriticalChance, " افزایش شانس ضربه سهمگین" },
        { BonusCategory.ArtifactCriticalMultyplier, " افزایش قدرت ضربه سهمگین" },
        { BonusCategory.ArtifactHeroDamage, " افزایش قدرت قهرمانان" },
        { BonusCategory.ArtifactPrestigeRelic, " افزایش میراث رستگاری" },
        { BonusCategory.ArtifactHeadShotChance, " افزایش شانس شلیک به سر" },
        { BonusCategory.ArtifactWaveReduction, " کاهش تعداد موج ها" },
        { BonusCategory.ArtifactGoldenCartMultyplier, " افزایش سکه ارابه طلایی" },
        { BonusCategory.ArtifactGoldenCartChance, " افزایش شانس ارابه طلایی" },
        { BonusCategory.GoldenCartChance, " افزایش شانس ارابه طلایی" },
        { BonusCategory.ArtifactStageGold, " افزایش درامد" },
        { BonusCategory.ArtifactBossGold, " افزایش سکه رییس" },
        { BonusCategory.ArtifactOfflineGold, " افزایش درامد آفلاین" },
        { BonusCategory.ArtifactNormalWaveGold, " افزایش سکه موج عادی" },
        { BonusCategory.ArtifacBossHealth, " کاهش جان رییس" },
        { BonusCategory.ArtifactKamandaranDuration, " افزایش زمان کمانداران" },
        { BonusCategory.ArtifactKamandaranCharging, " کاهش زمان شارژ کمانداران" },
        { BonusCategory.ArtifactNoorIzadiDuration, " افزایش زمان نور ایزدی" },
        { BonusCategory.ArtifactNoorIzadiCharging, " کاهش زمان شارژ نور ایزدی" },
        { BonusCategory.ArtifactGhoreshGhoolAsaDuration, " افزایش زمان غرش غول آسا" },
        { BonusCategory.ArtifactGhoreshGhoolAsaCharging, " کاهش زمان شارژ غرش غول آسا" },
        { BonusCategory.ArtifactGanjeGharoonDuration, " افزایش زمان گنج قارون" },
        { BonusCategory.ArtifactGanjeGharoonCharging, " کاهش زمان شارژ گنج قارون" },
        { BonusCategory.ArtifactRadAsaDuration, " افزایش زمان رعد آسا" },
        { BonusCategory.ArtifactRadAsaCharging, " کاهش زمان شارژ رعد آسا" },
        { BonusCategory.ArtifactTireGeranCharging, " کاهش زمان شارژ تیر گران" },
        { BonusCategory.ArtifactTireGeranDuration, " افزایش زمان تیر گران" },
        { BonusCategory.ArtifactBossTime, " افزایش زمان نبرد با رییس" },
        { BonusCategory.ArtifactStageMemory, " مرحله شروع پس از رستگاری" },
        { BonusCategory.ArtifactBossHeroKillChance, " کاهش شانس کشته شدن قهرمانان" },
        { BonusCategory.ArtifactReviveTimeBonus, " کاهش زمان بازگشت قهرمانان" },
        { BonusCategory.ArtifactArashLevelMemory, " سطح آرش پس از رستگاری" },
    };
}
