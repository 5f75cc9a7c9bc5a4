// Stand-in for the game's server (not rebuilt): a plain HttpListener program at http://127.0.0.1:5000/,
// the address of the game's ServerChoice.Local setting. It answers each path of GameServiceUrls in the
// shape its caller in src/ reads, and keeps players, saves, registrations, scores and messages in
// memory for as long as it runs. The running tournament, event, messages and gifts come from data.json.
// As in Net.GenerateCall, a call is POST {service}/{version}/{secret}/ with a body encrypted by the
// game's own Crypt under that secret, and the reply body is encrypted the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

static class Program
{
    class PlayerRecord
    {
        public int ID;
        public long Created;
        public string DeviceID, GPID, Save;
        public int Frauds;
        public List<string> Privates = new List<string>();
        public int PrivatesSent;
        public int TournamentID;
        public long TournamentRegistration;
        public HashSet<int> Tournaments = new HashSet<int>();
        public int EventID;
        public int EventStage;
        public List<string> EventScores = new List<string>();
        public HashSet<int> RecordedTournaments = new HashSet<int>();
        public bool PrizeRequested;
        public bool SpecialEventJoined;
        public HashSet<string> Gifts = new HashSet<string>();
    }

    static readonly string[] HERO_KEYS = { "Kaveh", "GordAfarin", "Zal", "Sohrab", "Kashkangir", "KharKaman", "Manjenigh",
        "Homay", "Esfandiar", "Herdat", "Vahooman", "AsheVahisteh", "Armity", "Chista", "Rostam", "Khashatra", "Amerdad",
        "Kiomars", "Mitra", "Ahora", "Zarvan" };

    static JsonSerializerOptions mJsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static JsonNode mData;
    static long mStartTime;
    static int mNextPlayerID = 1000;
    static int mNextMessageID = 1000;
    static int mNextPurchaseID = 1;
    static Dictionary<int, PlayerRecord> mPlayers = new Dictionary<int, PlayerRecord>();
    static Dictionary<int, string> mPurchases = new Dictionary<int, string>();
    static List<string> mLogs = new List<string>();
    static Version mVersion;

    static Dictionary<string, Func<string, (int, string)>> mHandlers = new Dictionary<string, Func<string, (int, string)>>
    {
        { "register", Register },
        { "save", Save },
        { "gift", Gift },
        { "login", Login },
        { "player/frauds", Frauds },
        { "log", LogPost },
        { "clear", Clear },
        { "delete", Delete },
        { "tournament/check", TournamentCheck },
        { "tournament/register", TournamentRegister },
        { "tournament/standings", TournamentStandings },
        { "purchase/initiate", PurchaseInitiate },
        { "purchase/resolve", PurchaseResolve },
        { "player/performance", body => (200, string.Empty) },
        { "leaderboard", LeaderBoard },
        { "record-ad", body => (200, string.Empty) },
        { "event/register", EventRegister },
        { "event/rankings", SpecialEventRankings },
        { "player/last-save", LastSave },
        { "event/score/list", EventScoreList },
        { "event/score/record", EventScoreRecord },
        { "event/prize/request", EventPrizeRequest },
    };

    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5000;
        mData = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        mStartTime = Now;

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Action<PosixSignalContext> stop = context => { context.Cancel = true; listener.Stop(); };
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
        using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
        {
            Console.WriteLine("[GameServer] Listening on http://127.0.0.1:" + port + "/");
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                Serve(context);
            }
        }
        Console.WriteLine("[GameServer] Stopped");
        return 0;
    }

    /// <summary>
    /// The path is {service}/{version}/{secret}; the service itself may hold slashes.
    /// </summary>
    static void Serve(HttpListenerContext context)
    {
        var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
        var service = string.Join("/", parts.Take(Math.Max(0, parts.Length - 2)));
        int status;
        string reply = string.Empty;
        string secret = parts[parts.Length - 1];
        try
        {
            if (parts.Length < 3 || !mHandlers.ContainsKey(service) || !Version.TryParse(parts[parts.Length - 2], out mVersion))
            {
                status = 404;
            }
            else
            {
                byte[] body;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    body = memory.ToArray();
                }
                (status, reply) = mHandlers[service](Crypt.Decrypt(body, secret).Trim());
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("[GameServer] " + service + ": " + e.Message);
            status = 400;
            reply = string.Empty;
        }
        Console.WriteLine("[GameServer] " + service + " -> " + status);

        var bytes = reply.Length > 0 && secret.Length == 16 ? Crypt.Encrypt(reply, secret) : new byte[0];
        var response = context.Response;
        response.StatusCode = status;
        response.ContentType = "Application/binary";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }

    #region Helpers

    static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    static string ToJson(object value)
    {
        return JsonSerializer.Serialize(value, mJsonOptions);
    }

    static JsonNode Parse(string json)
    {
        try
        {
            return JsonNode.Parse(json);
        }
        catch (Exception)
        {
            return null;
        }
    }

    static int Int(JsonNode node, string key)
    {
        return node != null && node[key] != null ? node[key].GetValue<int>() : 0;
    }

    static string Str(JsonNode node, string key)
    {
        return node != null && node[key] != null ? node[key].ToString() : null;
    }

    static PlayerRecord Find(int id)
    {
        PlayerRecord player;
        return mPlayers.TryGetValue(id, out player) ? player : null;
    }

    /// <summary>
    /// A body that is a bare player ID, as LeaderBoard, Prestige and SpecialEventManager post it.
    /// </summary>
    static PlayerRecord FindByBody(string body)
    {
        int id;
        return int.TryParse(body, out id) ? Find(id) : null;
    }

    /// <summary>
    /// data.json bans phones by their device-id.
    /// </summary>
    static bool Banned(int playerID)
    {
        return mData["banned"].AsArray().Any(id => (string)id == Find(playerID)?.DeviceID);
    }

    static JsonNode SaveRoot(PlayerRecord player)
    {
        return player.Save == null ? null : Parse(player.Save)?["Root"];
    }

    /// <summary>
    /// Statistics are saved by Number.Serialize as "real,order".
    /// </summary>
    static int HighestStage(PlayerRecord player)
    {
        var value = Str(SaveRoot(player)?["Statistics"], "HighestStage");
        if (value == null)
            return 0;
        var split = value.Split(',');
        return (int)(double.Parse(split[0], CultureInfo.InvariantCulture) * Math.Pow(10, int.Parse(split[1])));
    }

    /// <summary>
    /// The tournament's stat by its mode: 1 sums the heroes' levels, 2 is the stage.
    /// </summary>
    static int TournamentStat(PlayerRecord player)
    {
        var root = SaveRoot(player);
        if (root == null)
            return 0;
        if ((int)mData["tournament"]["mode"] == 1)
            return HERO_KEYS.Sum(key => Int(root[key], "Level"));
        return Int(root["GameManager"], "Stage");
    }

    /// <summary>
    /// The special event's score is saved by SpecialEventManager as "EventScore".
    /// </summary>
    static int SpecialEventScore(PlayerRecord player)
    {
        var root = SaveRoot(player) as JsonObject;
        var node = root?.Select(entry => entry.Value).FirstOrDefault(value => value is JsonObject && value["EventScore"] != null);
        return Int(node, "EventScore");
    }

    /// <summary>
    /// The shape LeaderBoard and SpecialEventManager read: stat, rank, and top100 as a JSON list of
    /// "id~name~avatar~stat~rank".
    /// </summary>
    static (int, string) Rankings(IEnumerable<PlayerRecord> players, Func<PlayerRecord, int> stat, int playerID)
    {
        var ranked = players.Select(p => new { Player = p, Stat = stat(p) }).OrderByDescending(e => e.Stat).ThenBy(e => e.Player.ID).ToList();
        var lines = new List<string>();
        int myRank = 0, myStat = 0;
        for (int i = 0; i < ranked.Count; i++)
        {
            var root = SaveRoot(ranked[i].Player);
            var name = Str(root?["Player"], "UserName") ?? "Player";
            if (i < 100)
                lines.Add(string.Join("~", ranked[i].Player.ID, name.Replace("~", ""), Int(root?["Player"], "AvatarID"), ranked[i].Stat, i + 1));
            if (ranked[i].Player.ID == playerID)
            {
                myRank = i + 1;
                myStat = ranked[i].Stat;
            }
        }
        return (200, ToJson(new Dictionary<string, object> { { "stat", myStat }, { "rank", myRank }, { "top100", ToJson(lines) } }));
    }

    static string Message(JsonNode data, int id, bool isPublic)
    {
        return string.Join("|", id, (int)data["type"], (string)data["title"], (string)data["text"], (string)data["uri"], false,
            mStartTime - (int)data["age"], isPublic ? 1 : 0, (bool)data["important"] ? 1 : 0);
    }

    static JsonNode Event { get { return mData["event"]; } }

    /// <summary>
    /// Each player's event runs from its start to its finish, in seconds after the player registered.
    /// </summary>
    static long EventStart(PlayerRecord player) { return player.Created + (int)Event["start"]; }

    static long EventFinish(PlayerRecord player) { return player.Created + (int)Event["finish"]; }

    static bool EventInProgress(PlayerRecord player) { return Now >= EventStart(player) && Now <= EventFinish(player); }

    /// <summary>
    /// The amount the event's condition of this EventScoreType gives, and its description.
    /// </summary>
    static JsonNode Condition(int type)
    {
        return Event["conditions"].AsArray().First(c => (int)c["type"] == type);
    }

    static void AddEventScore(PlayerRecord player, int type, int amount)
    {
        player.EventScores.Add(string.Join("|", type, Now, amount, (string)Condition(type)["description"]));
    }

    #endregion

    #region Player

    /// <summary>
    /// A known player-id is an update (204). Otherwise a player with an online save, found by gp-id or
    /// else by device-id, gets it back: 208 for the same device, 409 (a conflict) for another device of
    /// the same Google account. Anyone else is a new player and gets a new ID (200).
    /// </summary>
    static (int, string) Register(string body)
    {
        var request = Parse(body);
        string deviceID = Str(request, "device-id"), gpID = Str(request, "gp-id");
        var player = Find(Int(request, "player-id"));
        if (player != null)
        {
            if (gpID != null)
                player.GPID = gpID;
            return (204, string.Empty);
        }
        var saved = mPlayers.Values.Where(p => p.Save != null);
        player = saved.LastOrDefault(p => gpID != null && p.GPID == gpID) ?? saved.LastOrDefault(p => p.DeviceID == deviceID);
        if (player != null)
            return (player.DeviceID == deviceID ? 208 : 409, player.Save);
        player = new PlayerRecord { ID = mNextPlayerID++, Created = Now, DeviceID = deviceID, GPID = gpID };
        foreach (var message in mData["privateMessages"].AsArray())
            player.Privates.Add(Message(message, mNextMessageID++, false));
        mPlayers[player.ID] = player;
        return (200, player.ID.ToString());
    }

    /// <summary>
    /// Fields as Login reads them; the tournament, event and messages are sent only when newer than
    /// what the client says it has.
    /// </summary>
    static (int, string) Login(string body)
    {
        var request = Parse(body);
        var player = Find(Int(request, "player-id"));
        if (player == null)
            return (404, string.Empty);
        player.Frauds += Int(request, "ofcsll");

        var reply = new Dictionary<string, object>();
        reply["up_version"] = mVersion.ToString();

        var tournament = mData["tournament"];
        if ((int)tournament["id"] > Int(request, "ltid"))
            reply["tournaments"] = new List<object> { new Dictionary<string, object> {
                { "ID", (int)tournament["id"] }, { "Mode", (int)tournament["mode"] },
                { "Deadline", (mStartTime + (int)tournament["deadline"]).ToString() },
                { "Title", (string)tournament["title"] }, { "Duration", (int)tournament["duration"] } } };
        if (player.TournamentID != 0)
            reply["tor_passed"] = (int)(Now - player.TournamentRegistration);

        if (mVersion >= new Version(1, 4) && (Int(request, "leid") != (int)Event["id"] || Int(request, "lerev") != (int)Event["rev"]))
        {
            var info = new List<object> { (int)Event["id"], (int)Event["rev"], (string)Event["title"], (string)Event["description"],
                (int)Event["icon"], EventStart(player), EventFinish(player) };
            var conditions = Event["conditions"].AsArray().Select(c => string.Join("|", (int)c["type"], EventStart(player), (int)c["amount"], (string)c["description"]));
            var prizes = Event["prizes"].AsArray().Select(p => string.Join("|", (int)p["id"], (int)p["icon"], (int)p["score"], (int)p["remaining"], (int)p["tier"], (string)p["description"]));
            reply["event"] = ToJson(new Dictionary<string, object> { { "info", info }, { "cond", conditions.ToList() }, { "prize", prizes.ToList() } });
        }
        // The special event (SpecialEventManager) runs in the same period: its start, finish and whether the player joined.
        reply["sevent"] = new List<object> { EventStart(player), EventFinish(player), player.SpecialEventJoined };

        // A save put in place of the player's own, from data.json, is given once.
        var overrides = mData["saveOverrides"].AsObject();
        if (overrides.ContainsKey(player.ID.ToString()))
        {
            reply["save_override"] = (string)overrides[player.ID.ToString()];
            overrides.Remove(player.ID.ToString());
        }

        var publics = mData["publicMessages"].AsArray().Where(m => (int)m["id"] > Int(request, "pub_msg")).Select(m => Message(m, (int)m["id"], true));
        var privates = player.Privates.Skip(request["priv_all"] != null && (bool)request["priv_all"] ? 0 : player.PrivatesSent);
        reply["msgs"] = new Dictionary<string, object> { { "pubs", ToJson(publics.ToList()) }, { "privs", ToJson(privates.ToList()) } };
        player.PrivatesSent = player.Privates.Count;

        return (200, ToJson(reply));
    }

    /// <summary>
    /// The body is the whole save; a new record stage during the event, for a registered player, adds
    /// a HighestStage score.
    /// </summary>
    static (int, string) Save(string body)
    {
        var player = Find(Int(Parse(body)?["Root"]?["Player"], "PlayerID"));
        if (player == null)
            return (404, string.Empty);
        player.Save = body;
        int stage = HighestStage(player);
        if (player.EventID == (int)Event["id"] && EventInProgress(player) && stage > player.EventStage)
        {
            AddEventScore(player, 1, (int)Condition(1)["amount"] * (stage - player.EventStage));
            player.EventStage = stage;
        }
        return (200, string.Empty);
    }

    static (int, string) LastSave(string body)
    {
        var player = FindByBody(body);
        return player == null ? (404, string.Empty) : (200, player.Save ?? string.Empty);
    }

    static (int, string) Frauds(string body)
    {
        var player = FindByBody(body);
        return player == null ? (404, string.Empty) : (200, player.Frauds.ToString());
    }

    static (int, string) LogPost(string body)
    {
        mLogs.Add(body);
        Console.WriteLine("[GameServer] Log: " + body);
        return (200, string.Empty);
    }

    /// <summary>
    /// Clears the history of the device's players: their saves, registrations, scores and frauds.
    /// </summary>
    static (int, string) Clear(string body)
    {
        var players = mPlayers.Values.Where(p => p.DeviceID == body).ToList();
        foreach (var player in players)
            mPlayers[player.ID] = new PlayerRecord { ID = player.ID, Created = player.Created, DeviceID = player.DeviceID, GPID = player.GPID };
        return (players.Count > 0 ? 200 : 404, string.Empty);
    }

    static (int, string) Delete(string body)
    {
        var players = mPlayers.Values.Where(p => p.DeviceID == body).ToList();
        foreach (var player in players)
            mPlayers.Remove(player.ID);
        return (players.Count > 0 ? 200 : 404, string.Empty);
    }

    /// <summary>
    /// UIGiftCode posts {"player_id", "code"}; the reply is the gift's contents as RewardGift reads
    /// them. A player takes each gift once (400 after).
    /// </summary>
    static (int, string) Gift(string body)
    {
        var request = Parse(body);
        var code = Str(request, "code");
        var gift = code != null ? mData["gifts"][code] : null;
        if (gift == null)
            return (404, string.Empty);
        var player = Find(Int(request, "player_id"));
        if (player == null)
            return (404, string.Empty);
        if (!player.Gifts.Add(code))
            return (400, string.Empty);
        return (200, gift.ToJsonString(mJsonOptions));
    }

    static (int, string) LeaderBoard(string body)
    {
        var player = FindByBody(body);
        if (player == null)
            return (404, string.Empty);
        if (Banned(player.ID))
            return (400, string.Empty);
        return Rankings(mPlayers.Values.Where(p => p.Save != null && !Banned(p.ID)), HighestStage, player.ID);
    }

    #endregion

    #region Tournament

    /// <summary>
    /// A tournament is open to a player until its deadline, once.
    /// </summary>
    static bool TournamentOpen(JsonNode request, out PlayerRecord player)
    {
        var tournament = mData["tournament"];
        player = Find(Int(request, "player_id"));
        return player != null && !Banned(player.ID) && Int(request, "tournament_id") == (int)tournament["id"]
            && Now < mStartTime + (int)tournament["deadline"] && !player.Tournaments.Contains((int)tournament["id"]);
    }

    static (int, string) TournamentCheck(string body)
    {
        PlayerRecord player;
        return (TournamentOpen(Parse(body), out player) ? 200 : 403, string.Empty);
    }

    static (int, string) TournamentRegister(string body)
    {
        PlayerRecord player;
        var request = Parse(body);
        if (!TournamentOpen(request, out player))
            return (403, string.Empty);
        player.TournamentID = Int(request, "tournament_id");
        player.TournamentRegistration = Now;
        player.Tournaments.Add(player.TournamentID);
        return (200, string.Empty);
    }

    /// <summary>
    /// UITournomentLeaderBoard reads a JSON list of StandingData: the players registered in the
    /// tournament, by its mode's stat, with elap the seconds since each one registered.
    /// </summary>
    static (int, string) TournamentStandings(string body)
    {
        var request = Parse(body);
        int tournamentID = Int(request, "tournament_id");
        var ranked = mPlayers.Values.Where(p => p.Tournaments.Contains(tournamentID)).OrderByDescending(TournamentStat).ThenBy(p => p.ID);
        var standings = ranked.Select((p, i) => new Dictionary<string, object> {
            { "name", Str(SaveRoot(p)?["Player"], "UserName") ?? "Player" }, { "stat", TournamentStat(p) },
            { "elap", (int)Math.Min(Now - p.TournamentRegistration, (int)mData["tournament"]["duration"]) },
            { "rank", i + 1 }, { "id", p.ID }, { "avat", Int(SaveRoot(p)?["Player"], "AvatarID") } });
        return (200, ToJson(standings.ToList()));
    }

    #endregion

    #region Purchase

    static (int, string) PurchaseInitiate(string body)
    {
        var request = Parse(body);
        if (Find(Int(request, "player-id")) == null)
            return (404, string.Empty);
        int handle = mNextPurchaseID++;
        mPurchases[handle] = Str(request, "item-id");
        return (200, handle.ToString());
    }

    static (int, string) PurchaseResolve(string body)
    {
        var request = Parse(body);
        int handle = Int(request, "purchase-id");
        if (!mPurchases.ContainsKey(handle))
            return (404, string.Empty);
        mPurchases[handle] += " state " + Int(request, "state");
        return (200, string.Empty);
    }

    #endregion

    #region Events

    /// <summary>
    /// The path is shared: EventManager posts JSON (refused with 401), SpecialEventManager posts a bare
    /// player ID (refused with 400).
    /// </summary>
    static (int, string) EventRegister(string body)
    {
        if (!body.StartsWith("{"))
        {
            var joining = FindByBody(body);
            if (joining == null)
                return (404, string.Empty);
            if (Banned(joining.ID))
                return (400, string.Empty);
            joining.SpecialEventJoined = true;
            return (200, string.Empty);
        }
        var request = Parse(body);
        var player = Find(Int(request, "player-id"));
        if (player == null || Banned(player.ID) || Int(request, "event-id") != (int)Event["id"] || !EventInProgress(player))
            return (401, string.Empty);
        if (player.EventID != (int)Event["id"])
        {
            player.EventID = (int)Event["id"];
            player.EventStage = HighestStage(player);
            player.EventScores.Clear();
            player.RecordedTournaments.Clear();
            player.PrizeRequested = false;
        }
        return (200, string.Empty);
    }

    /// <summary>
    /// The players who joined, among those whose special event ran at the same time as the asker's.
    /// </summary>
    static (int, string) SpecialEventRankings(string body)
    {
        var player = FindByBody(body);
        if (player == null)
            return (404, string.Empty);
        var together = mPlayers.Values.Where(p => EventStart(p) <= EventFinish(player) && EventStart(player) <= EventFinish(p));
        return Rankings(together.Where(p => p.SpecialEventJoined && !Banned(p.ID)), SpecialEventScore, player.ID);
    }

    /// <summary>
    /// The scores as "type|epoch|amount|description"; an unregistered player has none.
    /// </summary>
    static (int, string) EventScoreList(string body)
    {
        var request = Parse(body);
        var player = Find(Int(request, "player-id"));
        bool registered = player != null && player.EventID == Int(request, "event-id") && player.EventID != 0;
        return (200, ToJson(registered ? player.EventScores : new List<string>()));
    }

    /// <summary>
    /// A tournament rank scores once per tournament (400 after), for a registered player while the event
    /// runs (403 otherwise).
    /// </summary>
    static (int, string) EventScoreRecord(string body)
    {
        var request = Parse(body);
        var player = Find(Int(request, "player-id"));
        if (player == null || player.EventID != (int)Event["id"] || !EventInProgress(player))
            return (403, string.Empty);
        if (!player.RecordedTournaments.Add(Int(request, "tournament-id")))
            return (400, string.Empty);
        AddEventScore(player, 0, (int)Condition(0)["amount"]);
        return (200, string.Empty);
    }

    /// <summary>
    /// One prize per player and event (400 after); the prize must have some left and the player's
    /// score must reach it (403 otherwise).
    /// </summary>
    static (int, string) EventPrizeRequest(string body)
    {
        var request = Parse(body);
        var player = Find(Int(request, "player-id"));
        if (player == null || player.EventID != (int)Event["id"] || Int(request, "event-id") != player.EventID)
            return (403, string.Empty);
        if (player.PrizeRequested)
            return (400, string.Empty);
        var prize = Event["prizes"].AsArray().FirstOrDefault(p => (int)p["id"] == Int(request, "prize-id"));
        int score = player.EventScores.Sum(s => int.Parse(s.Split('|')[2]));
        if (prize == null || (int)prize["remaining"] <= 0 || score < (int)prize["score"])
            return (403, string.Empty);
        // The new revision makes the next login send the event with the prize's new count.
        prize["remaining"] = (int)prize["remaining"] - 1;
        Event["rev"] = (int)Event["rev"] + 1;
        player.PrizeRequested = true;
        return (200, string.Empty);
    }

    #endregion
}
