/// <summary>
/// Message kinds; NormalText is minus one, and the rest are zero to three.
/// </summary>
public enum MessageTypes
{
    NormalText = -1,
    IntentEdit = 0,
    IntentView = 1,
    IntentCall = 2,
    Gift = 3
}
