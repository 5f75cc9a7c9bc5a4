/// <summary>
/// Two tournament modes at one and two, so the default zero names no mode.
/// </summary>
public enum TournamentMode
{
    HeroLevelSum = 1,
    StageLevel = 2
}
