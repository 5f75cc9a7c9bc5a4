/// <summary>
/// Five condition kinds; None is last at four, so the default is Gem.
/// </summary>
public enum ConditionType
{
    Gem,
    TornomentReward,
    PrestigeCount,
    StageLevel,
    None
}
