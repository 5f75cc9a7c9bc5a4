/// <summary>
/// Two tournament state sets: one starting at zero, the other numbered one to three.
/// </summary>
[System.Serializable]
public enum TournomentState
{
    UnAvailable,
    Available,
    InProgress,
    End
}

public enum TournamentState
{
    Pending = 1,
    InProgress = 2,
    Finished = 3
}
