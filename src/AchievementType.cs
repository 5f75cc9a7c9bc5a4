/// <summary>
/// Fifteen achievement categories, numbered zero to fourteen in the order they are listed.
/// </summary>
public enum AchievementType
{
    DestroyedWaves,
    CoinCollect,
    StageLevel,
    RelicCount,
    ArtifactCount,
    TotalHeroDPSCount,
    KilledBoss,
    TapCount,
    PrestigeCount,
    HeroUpgradeCount,
    GetChestCount,
    IntractiveRewards,
    UseKamandaranSpell,
    CriticalCount,
    HeadShotCount
}
