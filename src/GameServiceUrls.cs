/*
 * Maps each GameServices value to the path segment that Net places between the server address and
 * the application version when it builds a request URL.
 */
using System;
using System.Collections.Generic;

public static class GameServiceUrls
{
    /// <summary>
    /// Keys must be unique but values need not be. SpecialEventRegister and EventRegister share one
    /// path, so both reach the same endpoint.
    /// </summary>
    static Dictionary<GameServices, string> ServiceNames = new Dictionary<GameServices, string>
    {
        { GameServices.Register, "register" },
        { GameServices.Save, "save" },
        { GameServices.Gift, "gift" },
        { GameServices.Login, "login" },
        { GameServices.PlayerFrauds, "player/frauds" },
        { GameServices.Log, "log" },
        { GameServices.ClearHistory, "clear" },
        { GameServices.DeletePlayer, "delete" },
        { GameServices.CheckTournamentRegistration, "tournament/check" },
        { GameServices.RegisterInTournament, "tournament/register" },
        { GameServices.TournamentStandings, "tournament/standings" },
        { GameServices.PurchaseAttempt, "purchase/initiate" },
        { GameServices.PurchaseResolution, "purchase/resolve" },
        { GameServices.RecordPerformanceData, "player/performance" },
        { GameServices.LeaderBoard, "leaderboard" },
        { GameServices.RecordAd, "record-ad" },
        { GameServices.SpecialEventRegister, "event/register" },
        { GameServices.SpecialEventStanding, "event/rankings" },
        { GameServices.RetrievePlayerSave, "player/last-save" },
        { GameServices.EventRegister, "event/register" },
        { GameServices.EventScoreList, "event/score/list" },
        { GameServices.EventScoreRecordTournament, "event/score/record" },
        { GameServices.EventPrizeRequest, "event/prize/request" },
    };

    /// <summary>
    /// Looks up the path. A service with no entry throws NotImplementedException instead of getting
    /// a default, so a new GameServices value needs an entry here before Net can post to it.
    /// </summary>
    public static string GetURL(GameServices service)
    {
        if (ServiceNames.ContainsKey(service))
            return ServiceNames[service];
        throw new NotImplementedException("URL for service " + service + " is not implemented");
    }
}
