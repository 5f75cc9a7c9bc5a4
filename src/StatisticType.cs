/// <summary>
/// Seventeen tracked statistics, numbered zero to sixteen by position, with AppLunched last at
/// sixteen.
/// </summary>
[System.Serializable]
public enum StatisticType
{
    TotalHeroLevel,
    CriticalChance,
    CriticalMultyplier,
    TotalGoldMultiplier,
    TotalGold,
    TotalHit,
    TotalWaveKill,
    TotalBossKill,
    TotalGoldenCart,
    HighestStage,
    TotalPerestige,
    PlayTime,
    Relics,
    Fairy,
    TotalCritical,
    TotalHeadShot,
    AppLunched
}
