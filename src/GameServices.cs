/// <summary>
/// Names twenty-three service operations, numbered zero to twenty-two by position, so adding one
/// anywhere but the end shifts every later number.
/// </summary>
public enum GameServices
{
    Register,
    Save,
    Gift,
    Login,
    PlayerFrauds,
    Log,
    ClearHistory,
    DeletePlayer,
    CheckTournamentRegistration,
    RegisterInTournament,
    TournamentStandings,
    PurchaseAttempt,
    PurchaseResolution,
    RecordPerformanceData,
    LeaderBoard,
    RecordAd,
    SpecialEventRegister,
    SpecialEventStanding,
    RetrievePlayerSave,
    EventRegister,
    EventScoreList,
    EventScoreRecordTournament,
    EventPrizeRequest
}
