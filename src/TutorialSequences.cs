/// <summary>
/// Six tutorial sequences on one line, numbered zero to five.
/// </summary>
[System.Serializable]
public enum TutorialSequences { Shooting, ArashUpgrade, FirstBoss, FirsBossKill, BuyAHero, FirstBossLoss }
