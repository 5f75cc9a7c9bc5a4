/// <summary>
/// Activities that earn event score, numbered by position; the trailing comma after the last member
/// is legal and adds no member.
/// </summary>
public enum EventScoreForActvity
{
    ForEach50HeroUpgrade,
    Prestige,
    TournomentJoin,
    Sharing,
    FiveStagePassed,
    ForEach25ArashLevelUp,
    HeroBuy,
    DailyGiftClaim,
    BuyArtifact,
    BuyRareArtifact,
    UpgradeArtifact,
    AchivmentClaim,
    ArashAbilityUpgrade,
    Ruby_700,
    Ruby_2400,
    Ruby_7000,
    Ruby_16000,
    Ruby_36000,
    Off_3500,
    Off_7500,
    Off_19500,
    Off_41500,

}
