/*
 * Keeps the state of one time-limited event and drives its icon, forms and server calls. A single
 * scene instance, reached through the static Data, loads the event's details, prizes and score
 * conditions from a JSON string cached in PlayerPrefs. The player's registration, requested prize
 * and encrypted score come from save data through IDataClient. Static properties compare the UTC
 * clock with the event start and finish to decide whether the event is upcoming, running or
 * recently over, and the right-bar icon and icon clicks route on that. Registration, score
 * listing, tournament recording and prize requests post JSON to GameServices endpoints and update
 * fields and dialogs in their response callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Dreams;
using UnityEngine.UI;

public class EventManager : MonoBehaviour, IDataClient
{
  public GameObject EventPrizePrefab;
  public Sprite[] EventIcons;
  public Sprite[] PrizeIcons;

  [Header ("Tier Data")]
  public ParticleSystem[] Particles;
  public Color[] Colors;

  [Header ("Editor Objects")]
  public UIEventRegistrationForm RegistrationForm;
  public UIEventInProgressForm InProgressForm;
  public UIEventFinishedForm FinishedForm;
  public UIEventPrizeDetails PrizeDetailWindow;

  private string mTitle;
  private DateTime mEventStart, mEventFinish;
  private string mDescription;
  /// <summary>
  /// Index into EventIcons, filled from the cached event info; EventIcon and the right bar read
  /// EventIcons at this index, so a value past the array's end throws there.
  /// </summary>
  public int mEventIconIndex;
  /// <summary>
  /// Id of the prize the player has requested for this event; 0 means none, which is what lets the
  /// prize details window show its request button.
  /// </summary>
  private int mRequestedPrizedID = 0;
  /// <summary>
  /// Event id the player registered for, persisted through IDataClient; registration counts only
  /// while it equals LastEventID, so a new event id in the cache leaves the player unregistered
  /// again.
  /// </summary>
  private int mRegisteredEvent;

  /// <summary>
  /// The score is held only in SecureInt-encrypted form; CachedScore decrypts on read and encrypts
  /// on write.
  /// </summary>
  private int mCachedScore = SecureInt.Zero;

  private List<EventScoreDetails> mConditions = new List<EventScoreDetails>();

  /// <summary>
  /// Static, unlike the conditions list, and refilled on each cache load; Prizes hands out a new
  /// array, so callers cannot change this list through it.
  /// </summary>
  private static List<EventPrizeData> mPrizes = new List<EventPrizeData> ();

  public static EventPrizeData[] Prizes { get { return mPrizes.ToArray(); } }

  public string Title { get { return mTitle; } }
  public DateTime EventStart { get { return mEventStart; } }
  public DateTime EventFinish { get { return mEventFinish; } }
  public string Description { get { return mDescription; } }

  public int CachedScore
  {
    get
    {
      return SecureInt.Decrypt(mCachedScore);
    }
    private set
    {
      mCachedScore = SecureInt.Encrypt(value);
      // Every write refreshes the right-bar icon, including writes from LoadDefaults, LoadData and
      // the score fetch.
      UpdateRightBarIcon();
    }
  }
  public Sprite EventIcon { get { return EventIcons[mEventIconIndex]; } }

  public EventScoreDetails[] Conditions { get { return mConditions.ToArray(); } }

  public int RequestedPrizedID { get { return mRequestedPrizedID; } }

  /// <summary>
  /// These static checks read through Data, so Awake must have run before any of them is used.
  /// </summary>
  public static bool IsPlayerRegistered { get { return Data.mRegisteredEvent == LastEventID; } }
  public static bool IsEventInProgress { get { return TimeStamp.Between (DateTime.UtcNow, Data.mEventStart, Data.mEventFinish); } }
  public static bool IsEventAvailable
  {
    get
    {
      // no event?
      if (Data.mEventStart == DateTime.MinValue)
        return false;

      // Returning on MinValue first also keeps this subtraction from going below
      // DateTime.MinValue. Example: start day 10 00:00, finish day 12 00:00 gives day 8 00:00, so
      // the check below spans day 8 to the finish, running event included.
      var time_to_last_two_days = Data.mEventStart - new TimeSpan (2, 0, 0, 0);
      if ( IsEventInProgress )
        return true;

      // two days to the event start?
      if ( TimeStamp.Between (DateTime.UtcNow, time_to_last_two_days, Data.mEventFinish) )
        return true;

      // Reaching here means now is outside that span; with finish day 12 this allows until day 14
      // 00:00. IsPrizeAvailable returns true, so only the time decides.
      var post_finish_two_days = Data.mEventFinish + new TimeSpan (2, 0, 0, 0);
      // are we within two days after event finish, and is a prize available?
      if ( DateTime.UtcNow <= post_finish_two_days && IsPrizeAvailable )
        return true;

      return false;
    }
  }
  public static bool IsPrizeAvailable { get { return true; } }

  /// <summary>
  /// Id and revision of the cached event live in PlayerPrefs, separate from the save data that
  /// holds the registration.
  /// </summary>
  public static int LastEventID { get { return PlayerPrefs.GetInt ("LEID", 0); } set { PlayerPrefs.SetInt ("LEID", value); } }
  public static int LastEventRev { get { return PlayerPrefs.GetInt ("LEREV", 0); } set { PlayerPrefs.SetInt ("LEREV", value); } }
  public static string EventCache
  {
    get
    {
      return PlayerPrefs.GetString ("LastEventCache", null);
    }
    set
    {
      // Null or empty values are ignored and the previous cache stays.
      if ( !string.IsNullOrEmpty (value) )
      {
        PlayerPrefs.SetString ("LastEventCache", value);
        Log.d ($"[EventManager] Updated event cache");
      }
    }
  }

  /// <summary>
  /// "info" holds, in order, event id, revision, title, description, icon index, and start and
  /// finish as epoch seconds; "prize" and "cond" hold pipe-separated strings. Both lists are
  /// cleared first, so a reload replaces rather than appends. Without a cache, placeholder texts
  /// and MinValue times hide the event, while LastEventID and the prize and condition lists keep
  /// their values.
  /// </summary>
  static void LoadFromCache ()
  {
    var json_cache = EventCache;
    if ( !string.IsNullOrEmpty (json_cache) )
    {
      var parsed = JSON.ToDictionary (EventCache);
      var info = parsed ["info"] as List<object>;
      var conds = parsed ["cond"] as List<object>;
      var prizes = parsed ["prize"] as List<object>;

      LastEventID = (int) info [0];
      LastEventRev = (int) info [1];
      Data.mTitle = info [2] as string;
      Data.mDescription = info [3] as string;
      Data.mEventIconIndex = (int) info [4];
      Data.mEventStart = TimeStamp.FromEpochTime ((int) info [5]);
      Data.mEventFinish = TimeStamp.FromEpochTime ((int) info [6]);

      mPrizes.Clear ();
      foreach ( var prize in prizes )
        mPrizes.Add (new EventPrizeData (prize as string));

      Data.mConditions.Clear ();
      foreach ( var cond in conds )
        Data.mConditions.Add (new EventScoreDetails (cond as string));
    }
    else
    {
      Data.mTitle = "[Empty Title]";
      Data.mDescription = "[Empty Description]";
      Data.mEventIconIndex = 0;
      Data.mEventStart = DateTime.MinValue;
      Data.mEventFinish = DateTime.MinValue;
    }

  }

  static EventManager mInstance = null;
  public static EventManager Data { get { return mInstance; } }
  /// <summary>
  /// mInstance is set before LoadFromCache because the loader writes through Data.
  /// </summary>
  void Awake ()
  {
    mInstance = this;

    LoadFromCache ();

    GameManager.Instance.OnGameStarted += SetupStageSaver;
  }

  [Header ("Right Bar")]
  public Text RightBarIconRtlText;
  public Text RightBarIconNormalText;
  public GameObject RightBarEvent;
  public Image RightBarEventIcon;

  private static int mLastHighestStage = 0;
  static GameManager.GameStartedCallback mGameStartedCallback;
  static GameManager.StageChangedCallback mStageChangedCallback;

  void Start ()
  {
    UpdateRightBarIcon ();
    // The countdown refreshes each second from the first frame; the method is named by string, so
    // renaming it stops the timer silently.
    InvokeRepeating ( "UpdateTimeToStartText", 0, 1 );
  }

  void UpdateTimeToStartText ()
  {
    if (RightBarIconNormalText.gameObject.activeSelf)
      RightBarIconNormalText.text = MathHelper.GetTimeString ((float) ( mEventStart - DateTime.UtcNow ).TotalSeconds);

  }

  /// <summary>
  /// Before the start only the countdown shows. From the start the RTL text shows one fixed text
  /// when the event is not in progress, otherwise the score for a registered player or another
  /// fixed text. Outside the availability window the bar entry is hidden.
  /// </summary>
  void UpdateRightBarIcon ()
  {
    if ( IsEventAvailable )
    {
      RightBarEvent.SetActive (IsEventAvailable);
      RightBarIconRtlText.text = !IsEventInProgress ? "تمام شد" : ( IsPlayerRegistered ? CachedScore.ToString () : "ورود" );
      RightBarIconNormalText.gameObject.SetActive (DateTime.UtcNow < mEventStart);
      RightBarIconRtlText.gameObject.SetActive (!RightBarIconNormalText.gameObject.activeSelf);
      RightBarEventIcon.sprite = EventIcons [mEventIconIndex];
    }
    else
      RightBarEvent.SetActive (false);
  }

  /// <summary>
  /// Unregistered players always get the registration form, even after the finish; a registered
  /// player gets the in-progress form while the event runs and the finished form at any other
  /// available time.
  /// </summary>
  public void EventIconClicked ()
  {
    // No event in action, ignore
    if ( !IsEventAvailable )
      return;
    
    if ( !IsPlayerRegistered )
    {
      RegistrationForm.OpenWindow ();
    }
    else if ( IsEventInProgress )
    {
      InProgressForm.OpenWindow ();
    }
    else // the event has finished, show finished form
    {
      FinishedForm.OpenWindow ();
    }
  }

  /// <summary>
  /// Status 0 is treated as no connection, 401 as not permitted and any other non-200 as a later
  /// retry; the form closes before any dialog.
  /// </summary>
  public void OnEventRegistrationButtonClicked ()
  {
    var loading_tag = Loading.Start ("در حال اتصال به سرور");
    var parameters = new Dictionary<string, object> ();
    parameters ["event-id"] = LastEventID;
    parameters ["player-id"] = Player.ID;
    Net.Post (GameServices.EventRegister, JSON.ToJson (parameters, false), response =>
    {
      Loading.Stop (loading_tag);

      RegistrationForm.CloseWindow ();
      if ( response.StatusCode == 0 )
      {
        Dialog.Show (DialogType.Dialog, "برای ورود به رویداد باید به اینترنت متصل باشید");
      }
      else if ( response.StatusCode == System.Net.HttpStatusCode.Unauthorized )
      {
        Dialog.Show (DialogType.Dialog, "شما مجاز به شرکت در رویداد نیستید");
      }
      else if ( response.StatusCode != System.Net.HttpStatusCode.OK )
      {
        Dialog.Show (DialogType.Dialog, "لطفا چند دقیقه دیگر دوباره تلاش کنید.");
      }
      else // OK
      {
        // Success stores the registration, clears any earlier prize request and restarts the score
        // at 0.
        mRegisteredEvent = LastEventID;
        mRequestedPrizedID = 0;
        CachedScore = 0;
        Dialog.Show (DialogType.Dialog, $"به {EventManager.Data.Title} خوش آمدید!");
        UpdateRightBarIcon ();
      }
    });
  }

  /// <summary>
  /// Runs on each game start: it reads the highest stage and drops the previous start's handler so
  /// handlers do not pile up. The read value is not raised inside the handler, so with record 7,
  /// stages 8, 9 and 10 each trigger a save.
  /// </summary>
  static void SetupStageSaver ()
  {
    mLastHighestStage = Statistic.GetValueInt (StatisticType.HighestStage);
    GameManager.Instance.OnStageChanged -= mStageChangedCallback;
    mStageChangedCallback = delegate (Stage prevStage, Stage newStage)
    {
      if ( newStage.Level > mLastHighestStage )
      {
        GameManager.DataStore.Save ();
      }
      // Every stage change schedules a score refresh two seconds later, by method name.
      EventManager.Data.Invoke ( "UpdateScoreFromServer", 2 );
    };
    GameManager.Instance.OnStageChanged += mStageChangedCallback;
  }

  void UpdateScoreFromServer ()
  {
    RetrievePlayerScores (false);
  }


  /// <summary>
  /// Retrieves the player's event scores from the server.
  /// also updates the player's CachedScore to sum of the scores.
  /// </summary>
  public static void RetrievePlayerScores (bool showLoading, Action<EventScoreDetails[]> doneCallback = null)
  {
    var loading_tag = 0;
    if (showLoading)
      loading_tag = Loading.Start ("در حال اتصال به سرور");

    var parameters = new Dictionary<string, object> ();
    parameters ["event-id"] = LastEventID;
    parameters ["player-id"] = Player.ID;
    Net.Post (GameServices.EventScoreList, JSON.ToJson (parameters, false), response =>
    {
      Loading.Stop (loading_tag);
      if ( response.StatusCode == 0 )
      {
        Dialog.Show (DialogType.Dialog, "برای نمایش لیست امتیازات ثبت شده باید به اینترنت متصل باشید");
      }
      else if ( response.StatusCode != System.Net.HttpStatusCode.OK )
      {
        Dialog.Show (DialogType.Dialog, "مشکلی در اتصال به سرور پیش آمد");
      }
      else // OK
      {
        // The body is a list of pipe-separated score strings. Select is lazy, so Sum and ToArray
        // each parse them again; amounts 30 and 20 set CachedScore to 50. The callback runs only
        // on success, so after a failure dialog callers keep their previous state.
        var parsed = JSON.Parse <List<string>> (Net.GetDecodedResponse (response));
        var eventScores = parsed.Select (score => new EventScoreDetails (score));
        Data.CachedScore = eventScores.Sum (score => score.Amount); // update PlayerScore
        if ( doneCallback != null )
          doneCallback (eventScores.ToArray ());
      }
    });
  }

  /// <summary>
  /// Records the tournament rank score.
  /// </summary>
  /// <param name="tournament_id">Tournament identifier.</param>
  /// <param name="rank">Rank.</param>
  public static void RecordTournamentRankScore (int tournament_id, int rank)
  {
    // Ranks above 50, such as 51, and calls while the event is not in progress return without a
    // request.
    if ( !IsEventInProgress || rank > 50 )
      return;
    var loading_tag = Loading.Start ("در حال اتصال به سرور");
    var parameters = new Dictionary<string, object> ();
    parameters ["player-id"] = Player.ID;
    parameters ["tournament-id"] = tournament_id;
    parameters ["rank"] = rank;
    Net.Post (GameServices.EventScoreRecordTournament, JSON.ToJson (parameters, false), response =>
    {
      Loading.Stop (loading_tag);
      if ( response.StatusCode == System.Net.HttpStatusCode.OK )
      {
        Dialog.Show (DialogType.Dialog, "امتیاز مسابقه شما ثبت شد.");
      }
      else
      {
        Dialog.Show (DialogType.Dialog, "امتیاز مسابقه شما ثبت نشد. در صورت تمدد مشکل با شرکت نمونه بازی تماس بیگیرید.");
      }
      // Runs whatever the status, so CachedScore picks up any newly recorded points.
      RetrievePlayerScores (true);
    });
  }


  /// <summary>
  /// Status 0 counts as no connection and 400 is told apart from other failures. Only a 200 stores
  /// prize_id, and postRequestCallback goes to the success dialog as its callback, so it never runs
  /// on failure.
  /// </summary>
  public static void RequestPrize (int prize_id, System.Action postRequestCallback)
  {
    var loading_tag = Loading.Start ("در حال اتصال به سرور");
    var parameters = new Dictionary<string, object> ();
    parameters ["event-id"] = LastEventID;
    parameters ["player-id"] = Player.ID;
    parameters ["prize-id"] = prize_id;
    Net.Post (GameServices.EventPrizeRequest, JSON.ToJson (parameters, false), response =>
    {
      Loading.Stop (loading_tag);
      if ( response.StatusCode == 0 )
      {
        Dialog.Show (DialogType.Dialog, "برای درخواست جایزه باید به اینترنت متصل باشید");
      }
      else if ( response.StatusCode == System.Net.HttpStatusCode.BadRequest )
      {
        Dialog.Show (DialogType.Dialog, "شما قبلا برای این رویداد درخواست جایزه داده اید");
      }
      else if ( response.StatusCode != System.Net.HttpStatusCode.OK )
      {
        Dialog.Show (DialogType.Dialog, "لطفا چند دقیقه دیگر دوباره تلاش کنید.");
      }
      else // OK
      {
        Data.mRequestedPrizedID = prize_id;
        string prize_request_message;
        prize_request_message = "تبریک! درخواست جایزه شما با موفقیت ثبت گردید.";
        prize_request_message += " تا سه روز کاری دیگر بررسی شده و به شما پیام داده خواهد شد.";
        Dialog.Show (DialogType.Dialog, prize_request_message, () => postRequestCallback ());
      }
    });
  }

  #region IDataClient implementation

  void IDataClient.LoadDefaults ()
  {
    mRegisteredEvent = 0;
    CachedScore = 0;
    mRequestedPrizedID = 0;
  }

  /// <summary>
  /// RegisteredEvent and CachedScore must exist and hold ints, or the lookup or cast throws;
  /// RequestedPrize is optional and defaults to 0.
  /// </summary>
  void IDataClient.LoadData (Version serializationVersion, Dictionary<string, object> data)
  {
    mRegisteredEvent = (int) data ["RegisteredEvent"];
    CachedScore = (int) data ["CachedScore"];
    mRequestedPrizedID = data.ContainsKey ("RequestedPrize") ? (int) data ["RequestedPrize"] : 0;
  }

  void IDataClient.SaveData (ref Dictionary<string, object> data)
  {
    data ["RegisteredEvent"] = mRegisteredEvent;
    // Written decrypted, as a plain int.
    data ["CachedScore"] = CachedScore;
    data ["RequestedPrize"] = mRequestedPrizedID;
  }

  void IDataClient.Startup ()
  {
  }

  #endregion
}

/// <summary>
/// One prize parsed from id|icon|score|remaining|tier|description; "3|1|500|2|2|text" gives tier 2,
/// which picks Colors[1] and Particles[1]. Tier is 1-based, so tier 0 indexes -1 and throws.
/// </summary>
public class EventPrizeData
{
  int mID;
  int mIconIndex;
  string mDescription;

  int mScore;
  int mRemaining;
  int mTier;

  public EventPrizeData (string data)
  {
    OverwriteData (data);
  }

  public int ID { get { return mID; } }
  public Sprite Icon { get { return EventManager.Data.PrizeIcons [mIconIndex]; } }
  public string Description { get { return mDescription; } }
  public int Score { get { return mScore; } }
  public int Remaining { get { return mRemaining; } }
  /// <summary>
  /// Zero or negative stock shows fixed text instead of a count.
  /// </summary>
  public string RemainingText { get { return mRemaining > 0 ? mRemaining.ToString () + " عدد مانده" : "تمام شد"; } }
  public int Tier { get { return mTier; } }
  public Color HaloColor { get { return EventManager.Data.Colors [mTier - 1]; } }
    

  /// <summary>
  /// Any ParticleSystem component on the parent is removed before the tier's particle prefab is
  /// added as a child.
  /// </summary>
  public void InstantiateParticle (GameObject parent)
  {
    var attached_particle = parent.GetComponent<ParticleSystem> ();
    if ( attached_particle != null )
      GameObject.Destroy (attached_particle);
    GameObject.Instantiate (EventManager.Data.Particles [mTier - 1], parent.transform);
  }

  public void OverwriteData (string data)
  {
    // A '|' inside the description cuts it at that point; fewer than six fields or a non-numeric
    // field throws.
    var details = data.Split ('|');
    mID = int.Parse (details [0]);
    mIconIndex = int.Parse (details [1]);
    mScore = int.Parse (details [2]);
    mRemaining = int.Parse (details [3]);
    mTier = int.Parse (details [4]);
    mDescription = details [5];
  }
}

/// <summary>
/// One score entry parsed from type|epoch seconds|amount|description; the type number is cast to
/// EventScoreType unchecked.
/// </summary>
public class EventScoreDetails
{

  EventScoreType mType;
  string mDescription;
  DateTime mTimeStamp;
  int mAmount;

  public EventScoreDetails (string dataStr)
  {
    var details = dataStr.Split ('|');
    mType = (EventScoreType) int.Parse (details [0]);
    mTimeStamp = TimeStamp.FromEpochTime (int.Parse (details [1]));
    mAmount = int.Parse (details [2]);
    mDescription = details [3];
  }

  #region Properties

  public EventScoreType Type { get { return mType; } }

  public string Description { get { return mDescription; } }

  public System.DateTime Timestamp { get { return mTimeStamp; } }

  public int Amount { get { return mAmount; } }

  #endregion
}

public static class EventScoreDetailsExtensions
{
  /// <summary>
  /// Only Tournament and HighestStage have labels; any other type throws when a score row is
  /// filled.
  /// </summary>
  public static string ToTypeString (this EventScoreType type)
  {
    switch ( type )
    {
      case EventScoreType.Tournament:
        return "تورنومنت";
      case EventScoreType.HighestStage:
        return "ارتقا رکورد";
      default:
        throw new System.Exception ("[EventScoreDetails] Type not supported: " + type);
    }
  }
}
