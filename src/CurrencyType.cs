/// <summary>
/// Currency kinds with None at zero, so an unset value is None.
/// </summary>
public enum CurrencyType
{
    None,
    Coin,
    Gem,
    Relic,
    Potion,
    TournamentPoint
}
