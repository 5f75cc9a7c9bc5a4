/// <summary>
/// Six event states on one line, with Unavailable at zero as the default.
/// </summary>
public enum EventState
{ Unavailable, Pending, ReadyToSubmit, Registered, FinishedNotClaimed, ClaimedAndFinished }
