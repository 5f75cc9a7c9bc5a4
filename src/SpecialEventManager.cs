/*
 * Runs a time-limited score event for the player. EventStateCheck, polled every second once the
 * game starts, works out the event state from start and end dates kept in PlayerPrefs. Each state
 * change either subscribes the gameplay listeners (Registered) or resets progress (Pending,
 * ReadyToSubmit). The listeners turn activities into points through the ActivityScore table and
 * add them with AddScoreEvent, which reports the total to GameManager. Join registers with the
 * server, GetRankings fetches standings, and Claim turns the rank set through MyRank into a prize.
 * Score, gift code, prize type, share count and the claimed flag are persisted through the
 * IDataClient methods.
 */
using Dreams;
using static Dreams.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using UnityEngine;

public class SpecialEventManager : Singleton<SpecialEventManager>, IDataClient
{


    /// <summary>
    /// GetPrize indexes this directly, so it needs at least nine entries: index 0 for rank 1 up to
    /// index 8 for ranks 501–1000.
    /// </summary>
    public EventpPrize[] Prize;


    #region Plumbing

    /// <summary>
    /// A null start also means the stored period has not been read yet; EventStateCheck loads it
    /// from PlayerPrefs on its first call.
    /// </summary>
    private static DateTime? mEventStart= null;
    private static DateTime? mEventEnd = null;
    private static bool mRegistered = false;
    /// <summary>
    /// Static, but LoadData, LoadDefaults and BackToIdle also set it, so the saved value wins after
    /// loading.
    /// </summary>
    private static bool mClaimed = false;

    /// <summary>
    /// Running remainders of levels gained, carried between upgrade callbacks; they are neither
    /// saved nor reset by BackToIdle.
    /// </summary>
    private int mTotalHeroLevel;
    private int mTotalArashLevel;
    /// <summary>
    /// Holds the last availability seen, so that a true-to-false change can be counted as a claim.
    /// </summary>
    private bool mDailyGiftAvailable;
    /// <summary>
    /// Set by the first Save, so that Register does not start a second repeating save.
    /// </summary>
    private bool mSavingEnable;
    private int mSharingCount;

    #endregion


    #region Properties

    public int SharingCount
    {
        get { return mSharingCount; }
    }


    /// <summary>
    /// Holds the transformed value, and SecureInt.Zero decodes to 0: Encrypt(0) = ~397 = −398, and
    /// Decrypt(−398) = 397 − 397 = 0.
    /// </summary>
    private int mEventScore = SecureInt.Zero;
    public int EventScore
    {
        get
        {
            return SecureInt.Decrypt(mEventScore);
        }
        set
        {
            mEventScore = SecureInt.Encrypt(value);
        }
    }

    /// <summary>
    /// Starts at the enum default; EventStateCheck acts only when a newly computed state differs
    /// from this one.
    /// </summary>
    private EventState mStateOfEvent;
    public EventState StateOfEvent
    {
        get { return mStateOfEvent; }
    }


    /// <summary>
    /// Seconds until start while Pending, or until end while the event runs; in other states it
    /// keeps its last value.
    /// </summary>
    private int mRemainingTime;
    public int RemainingTime
    {
        get { return mRemainingTime; }
    }


   

    /// <summary>
    /// Write-only; it must be set before Claim, because ClaimReward reads it to choose the prize.
    /// </summary>
    private int mMyRank;
    public int MyRank { set { mMyRank = value; } }


    private PrizeType mPrizeType;
    public PrizeType PrizeType { get { return mPrizeType; } }

    private string mCode;
    public string Code { get { return mCode; } }


    #endregion

    #region Statics

    /// <summary>
    /// Values are stored transformed and decoded by GetScore; for Sharing, Encrypt(3) = ~400 =
    /// −401, which decodes back to 3. Any activity without an entry makes GetScore throw
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<EventScoreForActvity, int> ActivityScore = new Dictionary<EventScoreForActvity, int>()
    {
       { EventScoreForActvity.ForEach50HeroUpgrade ,  SecureInt.Encrypt(1) },
       { EventScoreForActvity.Prestige ,  SecureInt.Encrypt(50) },
       { EventScoreForActvity.TournomentJoin ,  SecureInt.Encrypt(100) },
       { EventScoreForActvity.Sharing ,  SecureInt.Encrypt(3) },
       { EventScoreForActvity.FiveStagePassed ,  SecureInt.Encrypt(1) },
       { EventScoreForActvity.ForEach25ArashLevelUp ,  SecureInt.Encrypt(1) },
       { EventScoreForActvity.HeroBuy ,  SecureInt.Encrypt(3) },
       { EventScoreForActvity.DailyGiftClaim ,  SecureInt.Encrypt(10) },
       { EventScoreForActvity.BuyArtifact ,  SecureInt.Encrypt(6) },
       { EventScoreForActvity.BuyRareArtifact ,  SecureInt.Encrypt(150) },
       { EventScoreForActvity.UpgradeArtifact,   SecureInt.Encrypt(3) },
       { EventScoreForActvity.Ruby_700 ,  SecureInt.Encrypt(50) },
       { EventScoreForActvity.Ruby_2400 ,  SecureInt.Encrypt(180) },
       { EventScoreForActvity.Ruby_7000 ,  SecureInt.Encrypt(500) },
       { EventScoreForActvity.Ruby_36000 ,  SecureInt.Encrypt(2000) },
       { EventScoreForActvity.Ruby_16000 ,  SecureInt.Encrypt(1000) },
       { EventScoreForActvity.Off_3500 ,  SecureInt.Encrypt(60) },
       { EventScoreForActvity.Off_7500 , SecureInt.Encrypt(160) },
       { EventScoreForActvity.Off_19500 ,  SecureInt.Encrypt(400) },
       { EventScoreForActvity.Off_41500 ,  SecureInt.Encrypt(900) },
       { EventScoreForActvity.AchivmentClaim ,  SecureInt.Encrypt(30) },
       { EventScoreForActvity.ArashAbilityUpgrade ,  SecureInt.Encrypt(1) },
    };
    /// <summary>
    /// Persian display labels for Translate; an activity missing here throws KeyNotFoundException
    /// the same way.
    /// </summary>
    private static Dictionary<EventScoreForActvity, string> ActivityTranslate = new Dictionary<EventScoreForActvity, string>()
    {
       { EventScoreForActvity.ForEach50HeroUpgrade ,  " هر 50 ارتقا قهرمانان" },
       { EventScoreForActvity.Prestige , "رستگاری" },
       { EventScoreForActvity.TournomentJoin , "شرکت در مسابقه" },
       { EventScoreForActvity.Sharing , "اشتراک گذاری" },
       { EventScoreForActvity.FiveStagePassed , "هر پنج مرحله یکبار" },
       { EventScoreForActvity.ForEach25ArashLevelUp , "هر 25 ارتقا سطح آرش" },
       { EventScoreForActvity.HeroBuy , "خرید قهرمانان" },
       { EventScoreForActvity.DailyGiftClaim , "جوایز روزانه" },
       { EventScoreForActvity.BuyArtifact , "خرید عتیقه" },
       { EventScoreForActvity.BuyRareArtifact , "خریدعتیقه کمیاب" },
       { EventScoreForActvity.UpgradeArtifact , "ارتقا عتیقه" },
       { EventScoreForActvity.Ruby_700 , "خرید بسته 700 الماس" },
       { EventScoreForActvity.Ruby_2400 , "خرید بسته 2400 الماس" },
       { EventScoreForActvity.Ruby_7000 , "خرید بسته 7000 الماس" },
       { EventScoreForActvity.Ruby_36000 , "خرید بسته 36000 الماس" },
       { EventScoreForActvity.Ruby_16000 , "خرید بسته 16000 الماس" },
       { EventScoreForActvity.Off_3500 , "خرید پیشنهاد ویژه کوچک" },
       { EventScoreForActvity.Off_7500 , "خرید پیشنهاد ویژه معمولی" },
       { EventScoreForActvity.Off_19500 , "خرید پیشنهاد ویژه بزرگ" },
       { EventScoreForActvity.Off_41500 , "خرید پیشنهاد ویژه خیلی بزرگ" },
       { EventScoreForActvity.AchivmentClaim , "گرفتن دستاورد" },
       { EventScoreForActvity.ArashAbilityUpgrade , "ارتقا توانایی های آرش" }
    };


    /// <summary>
    /// PrizeType.None has no entry, so TranslatePrize(None) throws; NormalPrize and NoPrize give an
    /// empty label.
    /// </summary>
    private static Dictionary<PrizeType, string> PrizeTranslate = new Dictionary<PrizeType, string>()
    {
        { PrizeType.FirstPrize ,  "يک دستگاه پلي استيشن 4" },
        { PrizeType.SecondPrize ,  "يک پاور بانک A-Data" },
        { PrizeType.TopTenPrize ,  "يک تي شرت نجات قلعه" },
        { PrizeType.NormalPrize ,  String.Empty },
        { PrizeType.NoPrize ,  String.Empty },

    };


    public delegate void FailCallback(LeaderBoard.Errors error);
    /// <summary>
    /// myStage receives the stat value from the server response, not a stage read on the client.
    /// </summary>
    public delegate void SuccessCallback(List<StandingData> entries, int myRank, int myStage);

    /// <summary>
    /// Collect the top 100, Send player Id and get the rank base on player stats
    /// </summary>
    /// <param name="successCallback"></param>
    /// <param name="failCallback"></param>
    public static void GetRankings(SuccessCallback successCallback, FailCallback failCallback)
    {
        // The player ID is posted as the request body, and the lambda runs when the response
        // arrives.
        Net.Post(GameServices.SpecialEventStanding, Player.ID.ToString(), (Response response) =>
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var data = JsonConvert.DeserializeObject<ResponseData>(Net.GetDecodedResponse(response));

                // The top100 field is itself a JSON string holding a list of strings, so it is
                // deserialized a second time.
                var fullItems = JsonConvert.DeserializeObject<List<string>>(data.top100);
                List<StandingData> items = new List<StandingData>();

                foreach (var item in fullItems)
                {
                    // Each entry is id~name~avatar~stat~rank; a non-numeric field makes int.Parse
                    // throw inside the callback.
                    var fields = item.Split('~');
                    items.Add(new StandingData()
                    {
                        id = int.Parse(fields[0]),
                        name = fields[1],
                        avat = int.Parse(fields[2]),
                        stat = int.Parse(fields[3]),
                        rank = int.Parse(fields[4])
                    });
                }
                successCallback(items, data.rank, data.stat);
            }
            else if(response.StatusCode == 0)
                failCallback(LeaderBoard.Errors.NoInternet);
            else
                failCallback(LeaderBoard.Errors.ServerError);
        });
    }


    /// <summary>
    /// Writes the period and registration flag both to the statics and to PlayerPrefs, as epoch
    /// seconds and 0/1, so that EventStateCheck can rebuild them after a restart.
    /// </summary>
    public static void AssignEventPeriod(DateTime start, DateTime end ,bool login)
    {
        mEventStart=start;
        PlayerPrefs.SetInt("SpecialEvent.Start", start.ToEpochTime());
        mEventEnd= end;
        PlayerPrefs.SetInt("SpecialEvent.End", end.ToEpochTime());
        mRegistered = login;
        PlayerPrefs.SetInt("SpecialEvent.Login", login ? 1 : 0);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// this method check every one sec. the state of the event according to dates
    /// </summary>
    public void EventStateCheck()
    {
        // The first call only loads stored values and returns, so the state is first evaluated one
        // call later. If no start is stored, every call retries the load.
        if (mEventStart == null)
        {
         
            
            int eventStart= PlayerPrefs.GetInt("SpecialEvent.Start" ,0);
            if (eventStart != 0)
                mEventStart = TimeStamp.FromEpochTime(eventStart);


            // GetInt returns 0 when the key is absent, so the same 0 check covers a missing end.
            int eventEnd = PlayerPrefs.GetInt("SpecialEvent.End");
            if (eventEnd != 0)
                mEventEnd = TimeStamp.FromEpochTime(eventEnd);


            mRegistered = PlayerPrefs.GetInt("SpecialEvent.Login") == 1;

            return;
        }

        EventState newState;


        // Positive values mean now is past that date. For example, a start 3 days ahead gives −3
        // and Pending; 2 days after the end gives the finished states; 11 days after gives
        // Unavailable.
        double endDays = (DateTime.UtcNow - mEventEnd.Value).TotalDays;
        double startDays = (DateTime.UtcNow - mEventStart.Value).TotalDays;


        if (startDays<-7)
            newState = EventState.Unavailable;
        else if (startDays<0)
        {
            newState = EventState.Pending;
            mRemainingTime =(int) (mEventStart.Value - DateTime.UtcNow).TotalSeconds;
        }

        else if (endDays<=0)
        {
            if (mRegistered)
                newState = EventState.Registered;
            else
                newState = EventState.ReadyToSubmit;

            mRemainingTime = (int)(mEventEnd.Value - DateTime.UtcNow).TotalSeconds;

        }
        else if(endDays<=10)
        {
            if(mRegistered)
                newState = mClaimed ? EventState.ClaimedAndFinished : EventState.FinishedNotClaimed;
            else
                newState = EventState.Unavailable;
        }
        else
        {
            newState = EventState.Unavailable;
        }

        // Acting only on a change means UpdateInternal and the GameManager notification run once
        // per transition, not every second.
        if (mStateOfEvent != newState)
        {
            mStateOfEvent = newState;
            UpdateInternal();
            Singleton<GameManager>.Instance.EventStatChanged(mStateOfEvent);
        }
    }


    /// <summary>
    /// this Method asign call back handler to requiered event due to current state
    /// </summary>
    private void UpdateInternal()
    {
        // Other states leave the data untouched, so a finished event keeps its score for claiming.
        switch (StateOfEvent)
        {
            case EventState.Registered:
                Register();
                break;

            case EventState.ReadyToSubmit:
            case EventState.Pending:
                BackToIdle();
                break;
        }
    }




  
    /// <summary>
    /// Send to server to become an active user for the event
    /// </summary>
    public void Join()
    {
        // The loading indicator started here is stopped at the end of the callback, whatever the
        // response.
        var loadingId = Loading.Start(string.Empty);

        Net.Post(GameServices.SpecialEventRegister, Player.ID.ToString(), (response) =>
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.RamadanEvent);
                mRegistered = true;
                // Re-evaluates the state at once, so the UI need not wait for the next one-second
                // poll.
                EventStateCheck();
                Singleton<GameManager>.Instance.EventStatChanged(mStateOfEvent);
            }
            else if(response.StatusCode == HttpStatusCode.BadRequest)
            {
                Dialog.Show(DialogType.Dialog, "شما از شرکت کردن در رویداد محروم هستید");
            }
            else
            {
                Dialog.Show(DialogType.Dialog, "لطفا اینترنت خود را چک کنید و دوباره تلاش کنید");
            }
            
            Loading.Stop(loadingId);
        });
    }

    /// <summary>
    /// Share game via social network and add points
    /// </summary>
    public void Share()
    {
        // Points come only while the count is at most 10, so the first 11 shares earn 3 each, 33
        // in all. The count and the photo share happen every time.
        if (mSharingCount <= 10)
            AddScoreEvent(GetScore(EventScoreForActvity.Sharing));

        mSharingCount++;
        global::Share.Photo("SocialSharing.jpg", "به رویداد ماه رمضان بازی نجات قلعه بپیوندید \nو یک دستگاه پلی استیشن 4 جایزه بگییریید\nلینک دانلود بازی\nhttps://download.example/game");
    }


    /// <summary>
    /// The EventScore property decodes, adds and re-encodes; a negative amount lowers the score.
    /// </summary>
    public void AddScoreEvent(int amount)
    {
        EventScore += amount;
        Singleton<GameManager>.Instance.ScoreEventUpdate(EventScore);
    }


    /// <summary>
    /// call after reward expiration, finilize event and claim prize if possible
    /// </summary>
    public void Claim()
    {
        // The flag is set before EventStateCheck, so a finished registered event becomes
        // ClaimedAndFinished in that same call.
        mClaimed = true;

        EventStateCheck();
        ClaimReward();
    }

    private void ClaimReward()
    {
        // Ranks outside 1–1000, including 0 and negatives, get no prize and fall to NoPrize.
        var _prize = GetPrize(mMyRank);
        mPrizeType = _prize != null ? _prize.Type : PrizeType.NoPrize;

        // Giving Gems
        if (_prize != null && _prize.Gem != 0)
        {
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.SuperGem, _prize.Gem);
            Player.AddGem(Currency.GemSack(_prize.Gem));
        }

        // Giving PrestigPotion
        if (_prize != null && _prize.PrestigPotion != 0)
        {
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.PrestigePotion, _prize.PrestigPotion);
            Player.AddGem(Currency.PotionSack(_prize.PrestigPotion));
        }

        // NoPrize shows the player's rank; NormalPrize gets only gems and potions; the higher
        // prize types also get a code and the gift window.
        if (mPrizeType == PrizeType.NoPrize)
        {
            Dialog.Show(DialogType.Dialog, string.Format("رتبه شما {0} می باشد و بر اساس جدول جوایز شما جایزه ای دریافت نمی کنید", mMyRank));
        }
        else if (mPrizeType != PrizeType.NormalPrize)
        {

            // Generated before the window opens, so the window can read it through Code.
            mCode = GenerateCode();
            Singleton<UIManager>.Instance.EventGiftWindow.OpenWindow();

        }
    }

    /// <summary>
    /// Builds a 5-character code from the 36 symbols A–Z and 0–9. limit = 256 − 256 % 36 = 252, and
    /// bytes from 252 to 255 are drawn again, so each symbol maps from exactly 7 byte values and
    /// all are equally likely. Codes are not checked for uniqueness.
    /// </summary>
    private static string GenerateCode()
    {
        List<string> Chars = new List<string>();
        for (char c = 'A'; c <= 'Z'; c++)
            Chars.Add(c.ToString());
        for (char c = '0'; c <= '9'; c++)
            Chars.Add(c.ToString());

        string code = String.Empty;
        int limit = 256 - (256 % Chars.Count);
        byte[] buffer = new byte[1];
        using (var rng = new RNGCryptoServiceProvider())
        {
            for (int i = 0; i < 5; i++)
            {
                do
                {
                    rng.GetBytes(buffer);
                } while (buffer[0] >= limit);

                code += Chars[buffer[0] % Chars.Count];
            }
        }

        return code;
    }
                
    #endregion

    #region Event Listener

  

    /// <summary>
    /// Event polling begins only when GameManager raises OnGameStarted, not at Start itself.
    /// </summary>
    private void Start()
    {
        Singleton<GameManager>.Instance.OnDailyGiftAvailable += OnDailyGiftAvailable;
        Singleton<GameManager>.Instance.OnGameStarted += Instance_OnGameStarted;
    }


    private void Save()
    {
        GameManager.DataStore.Save();
        mSavingEnable = true;
    }



    /// <summary>
    /// Clears the same fields as LoadDefaults; the level remainders are not cleared.
    /// </summary>
    private void BackToIdle()
    {
        mClaimed = false;
        EventScore = 0;
        mCode = string.Empty;
        mPrizeType = PrizeType.None;
        mSharingCount = 0;
    }

    AchievementManager.AchievementRewardedCallback mOnAchievementRewarded;

    private void OnDestroy()
    {
        // Only this static event is unsubscribed; if Register never ran, the field is null and
        // removing null does nothing.
        AchievementManager.OnAchievementRewarded -= mOnAchievementRewarded;
    }

    /// <summary>
    /// Each call adds every handler again; the inline lambdas keep no reference, so they cannot be
    /// removed later. Saving repeats every 60 seconds, starting at most once.
    /// </summary>
    private void Register()
    {
        Singleton<GameManager>.Instance.OnHeroUpgraded += OnHeroUpgraded;
        Singleton<GameManager>.Instance.OnTournamentStart += () => AddScoreEvent(GetScore(EventScoreForActvity.TournomentJoin));
        Singleton<GameManager>.Instance.OnStageChanged += Instance_OnStageChanged;
        Singleton<GameManager>.Instance.OnArashUpgraded += OnArashUpgraded;
        Singleton<GameManager>.Instance.OnAbilityUpgraded += OnAbilityUpgraded;

        Singleton<GameManager>.Instance.OnHeroContracted += (Hero hero) =>
            {
                 AddScoreEvent(GetScore(EventScoreForActvity.HeroBuy));
            };
        

        Singleton<ArtifactManager>.Instance.OnArtifactAcquired += OnArtifactAcquired;
        Singleton<ArtifactManager>.Instance.OnArtifactUpgraded += OnArtifactUpgraded;

        // Kept so that OnDestroy can remove it from the static event.
        mOnAchievementRewarded = (AchievementType type) =>
            {
                AddScoreEvent(GetScore(EventScoreForActvity.AchivmentClaim));
            };
        AchievementManager.OnAchievementRewarded += mOnAchievementRewarded;
        Singleton<GameManager>.Instance.OnPurchesedIAP += OnPurchesedIAP;

        Singleton<GameManager>.Instance.OnPrestigeDone += () =>
        {
            AddScoreEvent(GetScore(EventScoreForActvity.Prestige));
        };


        if (!mSavingEnable)
            InvokeRepeating("Save", 0f, 60);
    }

    /// <summary>
    /// Invoked by name, so renaming EventStateCheck would silently stop the polling.
    /// </summary>
    private void Instance_OnGameStarted()
    {
        InvokeRepeating("EventStateCheck", 0f, 1f);
    }

    /// <summary>
    /// Uses the activity supplied by the purchase event, which must have an ActivityScore entry.
    /// </summary>
    private void OnPurchesedIAP(EventScoreForActvity activity)
    {
        AddScoreEvent(GetScore(activity));
    }

    private void OnArtifactUpgraded(Artifact artifact, bool isLoading)
    {
        if (!isLoading)
            AddScoreEvent(GetScore(EventScoreForActvity.UpgradeArtifact));
    }

    /// <summary>
    /// Artifacts restored while loading earn nothing. Common and AvailableRare score 6, Epic and
    /// PurchesedRare score 150, and other types score nothing.
    /// </summary>
    private void OnArtifactAcquired(Artifact artifact, bool isLoading)
    {
        if (!isLoading)
        {
            if (artifact.Type == ArtifactType.AvailableRare || artifact.Type == ArtifactType.Common)
            {
                AddScoreEvent(GetScore(EventScoreForActvity.BuyArtifact));
            }

            if (artifact.Type == ArtifactType.Epic || artifact.Type == ArtifactType.PurchesedRare)
            {
                AddScoreEvent(GetScore(EventScoreForActvity.BuyRareArtifact));
            }
        }
    }

    /// <summary>
    /// Only a change from available to unavailable scores: false, true, false gives one award of
    /// 10, while true, true gives none.
    /// </summary>
    private void OnDailyGiftAvailable(bool available)
    {
        if (mDailyGiftAvailable == false)
        {
            mDailyGiftAvailable = available;
        }
        else if (!available)
        {
            mDailyGiftAvailable = false;
            AddScoreEvent(GetScore(EventScoreForActvity.DailyGiftClaim));
        }
    }

    private void OnAbilityUpgraded(Ability ability, bool isLoading)
    {
        if (!isLoading)
        {
            AddScoreEvent(GetScore(EventScoreForActvity.ArashAbilityUpgrade));
        }
    }

    /// <summary>
    /// Every 25 levels gained scores 1, with the remainder carried over. From a remainder of 20, a
    /// jump from level 10 to 40 adds 30 and reaches 50, giving two awards and leaving 0.
    /// </summary>
    private void OnArashUpgraded(int prevLevel, bool isLoading)
    {

        mTotalArashLevel += Singleton<Arash>.Instance.Level - prevLevel;


        while (mTotalArashLevel >= 25)
        {
            mTotalArashLevel -= 25;
            AddScoreEvent(GetScore(EventScoreForActvity.ForEach25ArashLevelUp));
        }
    }

    private void Instance_OnStageChanged(Stage prevStage, Stage newStage)
    {

        // Scores on reaching any multiple of 5, but only when there was a previous stage.
        if (newStage.Level % 5 == 0)
        {
            if (prevStage != null)
                AddScoreEvent(GetScore(EventScoreForActvity.FiveStagePassed));
        }
    }

    private void OnHeroUpgraded(Hero hero, int prevLevel)
    {

        // Levels are pooled across all heroes: a remainder of 45 plus a hero going from 10 to 20
        // reaches 55, giving one award and leaving 5.
        mTotalHeroLevel += hero.Level - prevLevel;


        while (mTotalHeroLevel >= 50)
        {
            mTotalHeroLevel -= 50;
            AddScoreEvent(GetScore(EventScoreForActvity.ForEach50HeroUpgrade));
        }
    }
    #endregion

    public EventpPrize GetPrize(int rank)
    {
        // For example, rank 7 gives Prize[5] and rank 250 gives Prize[7].
        if (500 < rank && rank <= 1000)
            return Prize[8];
        else if (100 < rank && rank <= 500)
            return Prize[7];
        else if (10 < rank && rank <= 100)
            return Prize[6];
        else if (5 < rank && rank <= 10)
            return Prize[5];
        else if (rank == 5)
            return Prize[4];
        else if (rank == 4)
            return Prize[3];
        else if (rank == 3)
            return Prize[2];
        else if (rank == 2)
            return Prize[1];
        else if (rank == 1)
            return Prize[0];

        return null;
    }

    public static int GetScore(EventScoreForActvity Activity)
    {
        return SecureInt.Decrypt(ActivityScore[Activity]);
    }

    public static string Translate(EventScoreForActvity Activity)
    {
        return ActivityTranslate[Activity];
    }

    public static string TranslatePrize(PrizeType type)
    {
        return PrizeTranslate[type];
    }


    #region IDataClient

    public void LoadDefaults()
    {
        mClaimed = false;
        EventScore = 0;
        mCode = string.Empty;
        mPrizeType = PrizeType.None;
        mSharingCount = 0;
    }

    /// <summary>
    /// Every key must be present with the matching boxed type, or the indexer or the cast throws.
    /// PrizeType is saved as an int and unboxed straight back to the enum; EventScore is re-encoded
    /// through its setter.
    /// </summary>
    public void LoadData(Version serializationVersion, Dictionary<string, object> data)
    {

        EventScore = (int)data["EventScore"];
        mCode = (string)data["GiftCode"];
        mPrizeType = (PrizeType)data["PrizeType"];
        mSharingCount = (int)data["SharingCount"];
        mClaimed = (bool)data["Claimed"];
    }

    public void SaveData(ref Dictionary<string, object> data)
    {
        // Saves the decoded score, so stored data holds the plain number.
        data["EventScore"] = EventScore;
        data["GiftCode"] = mCode;
        data["PrizeType"] = (int)mPrizeType;
        data["SharingCount"] = mSharingCount;
        data["Claimed"] = mClaimed;
    }

    public void Startup()
    {
        // At startup mEventStart is usually null, so this call loads the stored period.
        EventStateCheck();
    }
    #endregion
}
