/// <summary>
/// Reward kinds spread over two lines; None is value 12, and the members after it continue from 13.
/// </summary>
public enum RewardType
{
    NormalGold, NormalGem, Kamandaran, GhoreshGhoolAsa, NoorIzadi, TireGeran, SuperGold, GanjeGharoon, SuperGem, Relic, TournomentPoint, PrestigePotion, None, BigNaderTreasurePerk,
    NaderTreasurePerk, PowerOfHoldingPerk, KillThemAllPerk, HeroesNeverDiePerk, PlayerAvavtar, EventScore
}
