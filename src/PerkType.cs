/// <summary>
/// Index of each perk in PerkManager.Perks, which follows the order of the perk children under
/// PerkManager: MoneyRain, TwoMinTouch, HeroDefence, Doom, BigMoneyRain (RewardGift indexes the
/// same way).
/// </summary>
public enum PerkType
{
    DoubleTreasureSmall,
    PowerOfHolding,
    HeroInmunity,
    SkipStages,
    DoubleTreasureLarge
}
