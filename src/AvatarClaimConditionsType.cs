/// <summary>
/// Twelve avatar claim conditions; Default is seven, so default(AvatarClaimConditionsType) is
/// FourPrestige.
/// </summary>
[System.Serializable]
public enum AvatarClaimConditionsType
{
    FourPrestige,
    StageReach400,
    StageReach150,
    Gift,
    PurchedRareOrEpicBuy,
    FiveNormalArtifact,
    EpicArtifact,
    Default,
    BronzeMedal,
    SilverMedal,
    GoldMedal,
    RamadanEvent
}
