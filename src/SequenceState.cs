/// <summary>
/// Three sequence states, from Pending at zero to Finished.
/// </summary>
public enum SequenceState
{
    Pending,
    InProgress,
    Finished
}
