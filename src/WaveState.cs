/// <summary>
/// Five wave states with explicit values zero to four, Invalid at zero.
/// </summary>
public enum WaveState
{
    Invalid = 0,
    InProgress = 1,
    BossKillFailed= 2,
    AllKilled= 3,
    Cancelled=4
}
