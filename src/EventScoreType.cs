/// <summary>
/// Two event score kinds: Tournament at zero and HighestStage at one.
/// </summary>
public enum EventScoreType
{
    Tournament,
    HighestStage
}
