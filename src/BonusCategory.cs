/// <summary>
/// Names the kinds of bonus a value can apply to, with general bonuses mostly first and artifact
/// bonuses mostly after them.
/// </summary>
[System.Serializable]
public enum BonusCategory
{
    /// <summary>
    /// Values are implicit from zero in declaration order, so inserting or reordering a member
    /// renumbers every member after it, which matters wherever a category is stored or serialized
    /// by number.
    /// </summary>
    AllDamage,
    HeroDPS,
    TapDamage,
    /// <summary>
    /// ArtifactUpgradeCostReduction sits among the general bonuses and takes value 3 from its
    /// position.
    /// </summary>
    ArtifactUpgradeCostReduction,
    TotalHeroDPSAddToDPT,
    CriticalChance,
    CriticalMultiplier,
    HeadShotChance,
    StageGold,
    AllDamageAgainstBoss,
    GoldenCartMultyplier,
    ArtifactAllDamage,
    ArtifactTapDamage,
    ArtifactCriticalChance,
    ArtifactCriticalMultyplier,
    ArtifactHeroDamage,
    ArtifactPrestigeRelic,
    ArtifactHeadShotChance,
    ArtifactWaveReduction,
    ArtifactGoldenCartMultyplier,
    ArtifactGoldenCartChance,
    /// <summary>
    /// GoldenCartChance sits among the artifact members and takes value 21 from its position.
    /// </summary>
    GoldenCartChance,
    ArtifactStageGold,
    ArtifactBossGold,
    ArtifactOfflineGold,
    ArtifactNormalWaveGold,
    ArtifacBossHealth,
    ArtifactKamandaranDuration,
    ArtifactKamandaranCharging,
    ArtifactNoorIzadiDuration,
    ArtifactNoorIzadiCharging,
    ArtifactGhoreshGhoolAsaDuration,
    ArtifactGhoreshGhoolAsaCharging,
    ArtifactGanjeGharoonDuration,
    ArtifactGanjeGharoonCharging,
    ArtifactRadAsaDuration,
    ArtifactRadAsaCharging,
    ArtifactTireGeranCharging,
    ArtifactTireGeranDuration,
    ArtifactBossTime,
    ArtifactStageMemory,
    ArtifactBossHeroKillChance,
    ArtifactReviveTimeBonus,
    ArtifactArashLevelMemory
}
