using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using Dreams;
using static Dreams.Network;
using InputData;

/// <summary>
/// This MonoBehaviour represents the master Game Manager, and is to be a parent to more specified game managers.
/// </summary>
public class GameManager : Singleton<GameManager>, IDataClient, IPrestigeClient {

    #region dataOffset

    // DataStore object
    private DataStore mDataStore;


    public int SaveDataQuota;
    // Quota for progressive saved data objects

    #endregion

    #region events

    // OnHeroContracted: Invoked when a hero is contracted or leveled up
    public event HeroCallback OnHeroContracted;
    public delegate void HeroCallback(Hero hero);

    // OnHeroAbilityReady: Invoked when a hero's ability is activated
    public event HeroCallback OnHeroAbilityReady;

    // OnHeroAvailable: Likewise, when a hero is available for contract
    public event HeroAvailableCallback OnHeroAvailable;
    public delegate void HeroAvailableCallback(Hero hero, bool ViaMoney);

    // OnTournamentStart: Invoked when a tournament starts
    public event TournamentStartCallBack OnTournamentStart;
    public delegate void TournamentStartCallBack();

    // OnDailyGiftAvailable: Invoked when a DailyGift is available to fetch
    public event DailyGiftCalloBack OnDailyGiftAvailable;
    public delegate void DailyGiftCalloBack(bool available);

    // OnHeroKilled: Invoked when a hero has been knocked out by an enemy, either by naturally attacking or after boss kill failure
    public event DieHeroCallBack OnHeroKilled;
    public delegate void DieHeroCallBack(Hero hero, bool isloading);

    // OnGeneralAttackUpdated: A cover event of every time a hero upgrades. The heros have several fields to add to attack variable, but there are certain things (like perks) which
    // change all the heroes, and for them we'll use this event.
    public event GeneralAttackUpdateCallback OnGeneralAttackUpdated;
    public delegate void GeneralAttackUpdateCallback();

    // Raised when the upgrade amount chnaged, also when GameManager loaded saved data.
    public event UpgradeMultyplierChanged OnUpgradeMultyplierChanged;
    public delegate void UpgradeMultyplierChanged(int multiplier);

    // OnHeroRevived: Invoked when a Hero was dead and now revived again. in this case Boolean is TRUE if user pay total coins of hero 
    public event HeroRevived OnHeroRevived;
    public delegate void HeroRevived(Hero hero, bool boughtBack);

    // OnHeroLevelUpgraded: Invoked when a hero's level is increased
    public event OnHeroLevelUpgraded OnHeroUpgraded;
    public delegate void OnHeroLevelUpgraded(Hero hero, int prevLevel);

    // when the enemie kills the door because no released boss kill arrives in time
    public event BossKillFailed OnBossKillFailed;
    public delegate void BossKillFailed(bool cancelled);

    // OnBackChanged: An event to change the main back drop.. Value Indicates new back drop
    public event OnBackGroundChanged OnBackChanged;
    public delegate void OnBackGroundChanged(BackGround BackGround);

    // OnStageChanged: Invoked when a stage has completed
    public event StageChangedCallback OnStageChanged;
    public delegate void StageChangedCallback(Stage prevStage, Stage newStage);

    // OnWaveChanged: Invoked when a wave has completed
    public event WaveChangedCallback OnWaveChanged;
    public delegate void WaveChangedCallback(Wave prevWave, Wave newWave);

    // OnEventScoreChanged: Invoked when event Score for user changed.
    public event EventScoreChangeCallBack OnEventScoreChanged;
    public delegate void EventScoreChangeCallBack(int score);

    // OnSpecialEventStatChanged: Invoked when event stat is loaded successfully.
    public event SpecialEventStatChange OnSpecialEventStatChanged;
    public delegate void SpecialEventStatChange(EventState state);

    // OnPurchesedIAP: Invoked when user Add Gold, Ticket or relic from EventScoreForActvity
    public event PurchesIAPCallback OnPurchesedIAP;
    public delegate void PurchesIAPCallback(EventScoreForActvity activity);

    // OnCoinChanged: Invoked when the coin count has changed
    public event CreditChangedCallback OnCoinChanged;
    public delegate void CreditChangedCallback(Currency prevCredit, Currency newCredit);

    // OnGemChanged: Invoked when the gem count has changed
    public event CreditChangedCallback OnGemChanged;

    // OnRelicChanged: Invoked when the relic count has changed
    public event CreditChangedCallback OnRelicChanged;

    // OnPotionChanged: Invoked when the potion count has changed
    public event CreditChangedCallback OnPotionChanged;

    // OnTournomentChanged: Invoked when number of ticket has changed
    public event CreditChangedCallback OnTournomentChanged;

    // OnAbilityStateChanged: Invoked when an ability goes through an state switch
    public event AbiliyStateChangedCallback OnAbilityStateChanged;
    public delegate void AbiliyStateChangedCallback(Ability ability, AbilityState prevState, bool isLoading);

    // OnAbilityUpgraded: Invoked when an ability is upgraded
    public event AbilityUpgradedCallback OnAbilityUpgraded;
    public delegate void AbilityUpgradedCallback(Ability ability, bool isLoading);

    // OnArashUpgraded: Invoked when Arash himself is upgraded
    public event ArashUpgraded OnArashUpgraded;
    public delegate void ArashUpgraded(int prevLevel, bool isLoading);

    // OnAlerted: Invoked when a new Alert raised
    public event AlertCallback OnAlerted;
    public delegate void AlertCallback(string text, Color color);

    // OnGameStarted: Indicates Game loaded...
    public event GameStartedCallback OnGameStarted;
    public delegate void GameStartedCallback();

    // OnPrestigeDone: Indicates Game Done Prestige...
    public event PrestigeCompletedCallback OnPrestigeDone;
    public delegate void PrestigeCompletedCallback();

    // OnEarnMoney: Indicates coins earned while the game was offline...
    public event OfflineEarnMoneyCallBack OnEarnMoney;
    public delegate void OfflineEarnMoneyCallBack(double reward);

    // OnAvatarUnlock: Raise a new avatar unlocked.
    public event AvatarUnlock OnAvatarUnlock;
    public delegate void AvatarUnlock(PlayerAvatar avatar);

    // OnOnlineSave: Indicates Game Save on Online server...
    public event OnlineSaveExecutedCallback OnOnlineSave;
    public enum OnlineSaveState : int { Saved, NotRegistered, NoConnection }
    public delegate void OnlineSaveExecutedCallback(OnlineSaveState state);

    #endregion

    #region modifierOffset

    private double mAllHeroesDPS;
    // The accumulated DPS value of all the heroes

    private int mAllHeroesLevel;
    // The overall level of all Heroes, used for Frenzy Bonus perk

    private bool mHeroDefencePerk;
    // Whether it's time for Hero Defence perk

    private int mUpgradeMultiplier;
    // The amount which should be purchased on hero upgrade

    private int mSessionStartTime; //Timer to calculate play time
    #endregion

    #region mainGameOffset

    public float ArashUpgradeBasePrice;
    // The base price of arash

    public CameraShake CameraSahake;
    // camera shake component

    public Animator DoorAnimator;
    // Door animation to indicate an attack

    public Camera MainCamera;
    // The main game camera

    private bool mReliableOnlineSaveRequested;
    // Indicates whether the next save needs to be reliable or not

    private List<Hero> mHeroes = new List<Hero>();
    // A list of all heroes in the game

    private IEnumerator mDoorCoroutine;
    // The coroutine which makes sure that the door is animated if under attack

    private int mSavedStageLevel;
    // The last played stage level

    private int mSavedWaveLevel;
    // The last played wave level

    private int mBackGroundIndex;
    // The index of current background image

    private Stage mStage;
    // The current stage object

    private StageData mStageData;
    // MonoBehaviour holding stage data

    private object mSavedWaveData;
    // The last played wave data

    private bool mPreparingPrestige;
    // Whether we're preparing for the prestige process

    #endregion

    #region properties

    // Gets the global player data store object
    public static DataStore DataStore
    {
        get
        {
            return Singleton<GameManager>.Instance.mDataStore;
        }
    }

    // Gets the current stage
    public static Stage CurrentStage
    {
        get
        {
            return Singleton<GameManager>.Instance.mStage;
        }
    }

    public StageData StageData
    {
        get
        {
            return mStageData;
        }

        set
        {
            mStageData = value;
        }
    }

    // Gets the current wave
    public static Wave CurrentWave
    {
        get
        {
            return Singleton<GameManager>.Instance.mStage == null ? null : Singleton<GameManager>.Instance.mStage.CurrentWave;
        }
    }
    // The amount which should be purchased on hero upgrade
    public int UpgradeMultiplier
    {
        get
        {
            return mUpgradeMultiplier;
        }
        set
        {
            mUpgradeMultiplier = value;
            if (OnUpgradeMultyplierChanged != null)
                OnUpgradeMultyplierChanged(value);
        }

    }

    // Whether it's time for Hero Defence perk
    public bool HeroDefencePerk
    {
        get
        {
            return mHeroDefencePerk;
        }

        set
        {
            mHeroDefencePerk = value;
        }
    }

    // The accumulated DPS value of all the heroes
    public double AllHeroesDPS
    {
        get
        {
            return mAllHeroesDPS;
        }
    }

    // The overall level of all Heroes
    public int AllHeroesLevel
    {
        get
        {
            return mAllHeroesLevel;
        }
    }

    public List<Hero> Heroes
    {
        get
        {
            return mHeroes;
        }
    }

    #endregion

    #region start&stopGame

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //get all heroes from heroScript and add them in list
        HeroData heroes = gameObject.GetComponent<HeroData>();
        foreach (var heroInfo in heroes.Heroes)
        {
            mHeroes.Add(heroInfo.Hero);
        }

        OnPrestigeDone += GameManager_OnPrestigeDone;
        mDataStore = FindObjectOfType<DataStore>();
        mDataStore.PopulateSnapshots();

        mDataStore.OnSnapshotsPopulated += SelectSnapshot;
        mDataStore.OnSaved += SaveDataOnline;

        //Calling save every 5 minutes
        InvokeRepeating("SaveGame", 300f, 300f);
    }

    void GameManager_OnPrestigeDone()
    {
        if (AchievementManager.GetProgress(AchievementType.PrestigeCount) >= 4)
        {
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.FourPrestige);
        }
    }

    void StartTimer()
    {
        mSessionStartTime = TimeStamp.ToEpochTime(DateTime.Now);
    }

    void SaveGame()
    {
        DataStore.Save();
    }

    void StopTimer()
    {
        int elapsedTime = TimeStamp.ToEpochTime(DateTime.Now) - mSessionStartTime;
        Statistic.Increase(StatisticType.PlayTime, elapsedTime);
    }

    // Select the save state, either using PlayerPrefs or online data
    void SelectSnapshot()
    {
        DataSnapshot[] snapshots = mDataStore.GetSnapshots(sortOnDate: true);

        // Remove those who are over quota
        for (int i = snapshots.Length - 1; i >= SaveDataQuota; i--)
            snapshots[i].Purge();

        // With no snapshot, null is passed to Load and then to DataLoaded, where OfflineEarnMoney
        // reads snapshot.TimeStamp once any hero has DPS.
        DataSnapshot snapshot = snapshots.Length > 0 ? snapshots[0] : null;
        mDataStore.Load(snapshot, startupAfterLoad: true);

        // make sure we get things done after data is truly loaded
        DataLoaded(snapshot);
    }

    // Run loading-dependent logic now
    void DataLoaded(DataSnapshot snapshot)
    {

        //up all items and perks after load data 
        UpdateAttackParameters();

        // fire required events
        ProcessCreditChange(Currency.CoinSack(0d), Player.Coins);
        ProcessCreditChange(Currency.GemSack(0), Player.Gems);
        ProcessCreditChange(Currency.RelicSack(0), Player.Relics);
        ProcessCreditChange(Currency.PotionSack(0), Player.Potions);

        if (OnGameStarted != null)
            OnGameStarted();

        // Prestige finishes only after the reset data has loaded, so listeners see the
        // post-prestige state.
        if (mPreparingPrestige)
        {
            mPreparingPrestige = false;
            ProcessPrestigeDone();
        }

        OfflineEarnMoney(snapshot);
        ScheduleAwayNotifications();
        CheckVersion();
        StartTimer();

        Tournaments.GameStarted();
    }

    void OfflineEarnMoney(DataSnapshot snapshot)
    {
        if (Login.FraudAlertCount > 0)
        {
            if (Login.FraudAlertCount == 1)
                Dialog.Show(DialogType.Dialog, "شما زمان گوشی تان را دستکاری کرده اید. برای لذت بردن از بازی این کار را انجام ندهید.");
            else if (Login.FraudAlertCount > 1)
                Dialog.Show(DialogType.Dialog, "شما زمان گوشی تان را دستکاری کرده اید. اطلاعات شما به ذخیره قبلی بر می گردد.");
            // The count is negated so the warning shows once; later calls see a non-positive value
            // and skip the dialog.
            Login.FraudAlertCount = -Login.FraudAlertCount;
        }

        // With no contracted hero DPS the wave kill time would divide by zero, so nothing is paid.
        if (mAllHeroesDPS == 0)
            return;

        // Time away is capped at 259200 seconds (3 days), and a negative gap from a clock set back
        // clamps to 0; anything under 30 seconds pays nothing, so a quick app switch earns no
        // coins.
        int secondsPast = Mathf.Clamp((int)(DateTime.Now - snapshot.TimeStamp).TotalSeconds, 0, 259200 /*3d*/);
        if (secondsPast < 30)
            secondsPast = 0;


        // secondsPast / 10 is integer division, so reward grows in whole 10-second steps, e.g. 95
        // s counts as 9 steps.
        double reward = (CurrentWave.StageReward * (secondsPast / 10));
        // Seconds to clear one wave at the current DPS plus a 0.05 s floor, so a DPS far above the
        // wave HP cannot drive the divisor toward zero.
        double waveKillTime = (CurrentWave.WaveHP / mAllHeroesDPS) + 0.05; // 50 mS for one hit kill in lowend mobiles

        // Example: StageReward 10, 600 s away gives reward 600; WaveHP 100 at DPS 50 gives 2.05 s
        // per wave; with a 0.5 artifact bonus coinIn is 600 / 2.05 * 1.5, about 439.
        double coinIn = reward / waveKillTime * (1 + StatManager.GetStat(BonusCategory.ArtifactOfflineGold));

        if (coinIn > 1d)
        {
            if (OnEarnMoney != null) OnEarnMoney(coinIn);
        }
    }

    /// <summary>
    ///  برای آوردن کاربران به بازی بعد از یک مدت
    /// </summary>
    private void ScheduleAwayNotifications()
    {
        #region notification texts
        // Time bank full notification is set for 3 days (3 x 24 x 60 x 60 = 259200)
        Notification.Schedule("Bank Full", "قهرمانان شما مقدار زیادی سکه جمع کرده‌اند. بازگردید تا آنها را جمع کنید.", 259200);

        // One-week away notification is set for 7 days (7 x 24 x 60 x 60 = 604800)
        Notification.Schedule("One Week Away", "فرمانده چندین روز است که قهرمانان بدون رهبری شما بوده‌اند! ملک اهورایی در خطر است!", 604800);

        #endregion
    }

    // Verify the running version against the latest version available, prompt update if available
    private void CheckVersion()
    {
        if (Login.CheckedOnlineVersion > ProjectInfo.ApplicationVersion)
        {
            Dialog.Show(DialogType.Dialog, "نسخه جدیدی از برنامه منتشر شده است.", () =>
            {
                MarketInfo.OpenApplicationPage();
            }, false);
        }
    }

    #endregion

    #region databaseOffset

    public void SaveDataOnlineReliably()
    {
        mReliableOnlineSaveRequested = true;
        mDataStore.Save();
    }

    public void DailyGiftAvailable(bool available)
    {
        if (OnDailyGiftAvailable != null)
        {
            OnDailyGiftAvailable(available);
        }
    }

    public void TournamentStart()
    {
        if (OnTournamentStart != null)
        {
            OnTournamentStart();
        }
    }

    public void ScoreEventUpdate(int score)
    {
        if (OnEventScoreChanged != null)
            OnEventScoreChanged(score);
    }

    public void EventStatChanged(EventState stat)
    {
        if (OnSpecialEventStatChanged != null)
            OnSpecialEventStatChanged(stat);
    }

    public void IAPPurchesed(EventScoreForActvity activity)
    {
        if (OnPurchesedIAP != null)
            OnPurchesedIAP(activity);
    }

    // If the next save needs to be reliable, do that 
    private void SaveDataOnline(DataSnapshot snapshot)
    {
        // A reliable save posts and reports its result; the flag clears when the response arrives
        // (so every save until then also posts), or at once for an unregistered player.
        if (mReliableOnlineSaveRequested)
        {
            if (!Player.Registered)
            {
                mReliableOnlineSaveRequested = false;
                FireOnlineSaveEvent(OnlineSaveState.NotRegistered);
                return;
            }
            Net.Post(GameServices.Save, snapshot.Contents, delegate (Response response)
            {
                mReliableOnlineSaveRequested = false;
                FireOnlineSaveEvent(response.StatusCode == System.Net.HttpStatusCode.OK ? OnlineSaveState.Saved : OnlineSaveState.NoConnection);
            });
        }
        else if (Player.Registered)
        {
            // if it fails, the save can be done manually from options page
            string command, call;
            byte[] fields;
            Net.GenerateCall(GameServices.Save, snapshot.Contents, out command, out call, out fields);
            Dreams.GameServices.SaveGameOnline(command, fields);
        }
    }

    private void FireOnlineSaveEvent(OnlineSaveState state)
    {
        if (OnOnlineSave != null)
            OnOnlineSave(state);
    }

    #endregion

    #region eventsOffset

    // When player has left the game
    void OnApplicationFocus(bool hasFocus)
    {
        // Pause and resume handling is skipped in the editor; there, saving happens in
        // OnApplicationQuit instead.
        if (!hasFocus && !Application.isEditor)
        {
            StopTimer();
            mDataStore.Save();
        }
        else if (!Application.isEditor)
        {
            StartTimer();
            mDataStore.PopulateSnapshots();
            // With no snapshot saved yet there is no time away to pay for.
            DataSnapshot lastSnapshot = mDataStore.GetSnapshots(sortOnDate: true).FirstOrDefault();
            if (lastSnapshot != null)
                OfflineEarnMoney(lastSnapshot);
        }
    }

    void OnApplicationQuit()
    {
        // perhaps this object is destroyed prematurely
        if (Application.isEditor && mDataStore != null)
        {
            StopTimer();
            mDataStore.Save();
        }
    }



    // Process an ability's state change
    public void ProcessAbilityStateChange(Ability ability, AbilityState prevState, bool isLoading)
    {
        if (OnAbilityStateChanged != null)
            OnAbilityStateChanged(ability, prevState, isLoading);
    }

    // Process a header alert to inform about special changes
    public void ProcessHeaderAlert(string text, Color color)
    {
        if (OnAlerted != null)
            OnAlerted(text, color);
    }

    // Process an ability's upgrade
    public void ProcessAbilityUpgrade(Ability ability, bool isLoading)
    {
        if (OnAbilityUpgraded != null)
            OnAbilityUpgraded(ability, isLoading);
    }

    // Process Arashes upgrade
    public void ProcessArashUpgrade(int prevLevel, bool isLoading)
    {
        if (OnArashUpgraded != null)
            OnArashUpgraded(prevLevel, isLoading);
    }

    // Process an unlocked hero
    public void ProcessHeroUnlocked(Hero hero, bool ViaMoney)
    {
        if (OnHeroAvailable != null)
            OnHeroAvailable(hero, ViaMoney);
    }

    public void ProcessAvatarUnlock(PlayerAvatar avatar)
    {
        if (OnAvatarUnlock != null)
            OnAvatarUnlock(avatar);
    }

    // Process a contracted hero
    public void ProcessHeroContracted(Hero hero)
    {
        UpdateAttackParameters();
        if (OnHeroContracted != null)
            OnHeroContracted(hero);

        int heroIndex = mHeroes.IndexOf(hero);
        // Contracting a hero makes the next locked hero in list order available; a hero not in the
        // list gives index -1, which targets the first hero.
        if (heroIndex + 1 < mHeroes.Count && mHeroes[heroIndex + 1].State == HeroState.NotAvailable)
            mHeroes[heroIndex + 1].Available(false);
    }

    // Process a Hero Killed
    public void ProcessHeroKilled(Hero theHero, bool isLoading)
    {
        if (OnHeroKilled != null)
            OnHeroKilled(theHero, isLoading);
    }

    // Process a Hero Resurrected
    public void ProcessHeroResurrected(Hero theHero, bool boughtBack)
    {
        if (OnHeroRevived != null)
            OnHeroRevived(theHero, boughtBack);
    }

    public void ProcessHeroAbilityReady(Hero theHero)
    {
        if (OnHeroAbilityReady != null)
            OnHeroAbilityReady(theHero);
    }

    // Process a new stage
    public void ProcessNewStage(Stage lastStage)
    {
        if (lastStage != null)
        {
            if (lastStage.Level + 1 > AchievementManager.GetProgress(AchievementType.StageLevel))
                AchievementManager.SetProgress(AchievementType.StageLevel, lastStage.Level + 1);


            Statistic.RecordIfHighest(StatisticType.HighestStage, lastStage.Level + 1);
            AchievementManager.RecordProgress(AchievementType.KilledBoss, 1);
            Statistic.Increase(StatisticType.TotalBossKill, 1);

        }

        // stageInCycle is -1 when there is no last stage, so the big boss branch below never runs on the
        // initial load and lastStage is not dereferenced.
        var stageInCycle = lastStage == null ? -1 : lastStage.Level % 5;
        // Only on stages that are multiples of 5; the entry unlocked is BigBossOrder[Level / 5],
        // the index the bound check guards.
        if (stageInCycle == 0 && lastStage.Level / 5 < mStageData.BigBossOrder.Length)
            Singleton<EnemyManager>.Instance.UnlockEnemyForPooling(mStageData.BigBossOrder[lastStage.Level / 5]);

        // From stage 80 on, every tenth stage grants one relic.
        if (lastStage != null && lastStage.Level % 10 == 0 && lastStage.Level >= 80)
        {
            Player.AddRelic(Currency.RelicSack(1));
            ProcessHeaderAlert("شما 1 میراث بدست آوردید", Color.white);
        }
        // The backdrop advances on the first load and then once every 10 stages.
        if (lastStage == null || lastStage.Level % 10 == 0)
            UnlockNewBackground();
        if (lastStage != null && lastStage.Level >= 150)
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.StageReach150);

        Singleton<EnemyManager>.Instance.UpdateNumberOfWaves();

        // On load the saved stage level is restored; otherwise the stage advances by one from the
        // finished stage.
        mStage = new Stage(lastStage == null ? mSavedStageLevel : lastStage.Level + 1);

        if (lastStage == null)
            mStage.LoadStage(mSavedWaveLevel, mSavedWaveData);
        else
            mStage.InitiateStage();

        if (OnStageChanged != null)
        {
            OnStageChanged(lastStage, mStage);
        }
    }

    //Process Boss Kill Failed
    public void ProcessBossKillFailed(bool cancelled)
    {
        if (OnBossKillFailed != null)
            OnBossKillFailed(cancelled);
    }

    // Process a hero upgrade
    public void ProcessHeroUpgraded(Hero theHero, int prevLevel)
    {
        AchievementManager.RecordProgress(AchievementType.HeroUpgradeCount, theHero.Level - prevLevel);
        UpdateAttackParameters();

        if (OnHeroUpgraded != null)
        {
            OnHeroUpgraded(theHero, prevLevel);
        }
    }

    // Process a new wave
    public void ProcessNewWave(Wave lastWave, Wave newWave)
    {
        DoorUnderAttack = false;
        if (OnWaveChanged != null)
        {
            OnWaveChanged(lastWave, newWave);
        }
    }

    // Proocess a new credit
    public void ProcessCreditChange(Currency prevCredit, Currency newCredit)
    {
        if (newCredit.Type == CurrencyType.Coin)
        {
            if (newCredit.Coins > prevCredit.Coins)
            {
                AchievementManager.RecordProgress(AchievementType.CoinCollect, newCredit.Coins - prevCredit.Coins);
                Statistic.Increase(StatisticType.TotalGold, newCredit.Coins - prevCredit.Coins);
                CheckAndUnlockHeroes();
            }
        }
        else if (newCredit.Type == CurrencyType.Relic)
        {
            if (newCredit.Relics > prevCredit.Relics)
            {
                AchievementManager.RecordProgress(AchievementType.RelicCount, newCredit.Relics - prevCredit.Relics);
                Statistic.Increase(StatisticType.Relics, newCredit.Relics - prevCredit.Relics);
            }
        }

        if (newCredit.Type == CurrencyType.Coin)
        {
            if (OnCoinChanged != null)
            {
                OnCoinChanged(prevCredit, newCredit);
            }
        }
        else if (newCredit.Type == CurrencyType.Gem)
        {
            if (OnGemChanged != null)
            {
                OnGemChanged(prevCredit, newCredit);
            }
        }
        else if (newCredit.Type == CurrencyType.Relic)
        {
            if (OnRelicChanged != null)
            {
                OnRelicChanged(prevCredit, newCredit);
            }
        }
        else if (newCredit.Type == CurrencyType.Potion)
        {
            if (OnPotionChanged != null)
            {
                OnPotionChanged(prevCredit, newCredit);
            }
        }
        else if (newCredit.Type == CurrencyType.TournamentPoint)
        {
            if (OnTournomentChanged != null)
            {
                OnTournomentChanged(prevCredit, newCredit);
            }
        }
        else
        {
            throw new NotImplementedException("[GameManager] Fire event for resource type " + newCredit.Type + " is not implemented");
        }
    }

    //when the prestige process done
    void ProcessPrestigeDone()
    {
        // Check for cosmetic list after the prestige data is loaded so the bonus list be updated correctly
        Singleton<CosmeticManager>.Instance.CheckForNewCosmetics(false);
        if (OnPrestigeDone != null)
            OnPrestigeDone();
    }
    #endregion

    #region gameLogic

    /// <summary>
    /// Hires the specified Hero to participate in Arash's quest, this needs to be done only one time per Hero
    /// </summary> 
    public bool ContractHero(Hero hero)
    {

        if (Player.Pay(Currency.CoinSack(hero.HeroData.BaseCost)))
        {
            hero.MakeContract(false);
            return true;
        }
        return false;
    }

    //Change Background when all Enemies killed
    private void UnlockNewBackground()
    {
        GameObject[] backGrounds = mStageData.BackGroundsInOrder;
        Array.ForEach(backGrounds, back => back.gameObject.SetActive(false));
        mBackGroundIndex++;
        // Wraps back to the first backdrop after the last; the -1 default from LoadDefaults
        // becomes 0 on the first call.
        if (mBackGroundIndex == backGrounds.Length)
            mBackGroundIndex = 0;

        var go = backGrounds[mBackGroundIndex];
        go.gameObject.SetActive(true);
        if (OnBackChanged != null)
            OnBackChanged(go.GetComponent<BackGround>());

    }

    public void CalculateAllHeroesLevel()
    {
        mAllHeroesLevel = 0;
        foreach (var hero in Heroes)
        {
            if (hero.Contracted)
                mAllHeroesLevel += hero.Level;
        }
    }

    public void UpdateAttackParameters()
    {
        // every time you upgrade hero, or if all heroes upgrade,...
        foreach (Hero hero in mHeroes)
        {
            hero.UpdateAttackParameters();
        }

        // Calculating DPS 
        double tempDps = 0;
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].State == HeroState.Contracted)
            {
                tempDps += mHeroes[i].CalculateCurrentDPS(mHeroes[i].Level);
            }
        }
        mAllHeroesDPS = tempDps;
        if (mAllHeroesDPS > AchievementManager.GetProgress(AchievementType.TotalHeroDPSCount))
            AchievementManager.SetProgress(AchievementType.TotalHeroDPSCount, mAllHeroesDPS);

        // Update arash attack power
        Singleton<Arash>.Instance.UpdateAttackParameters();

        if (OnGeneralAttackUpdated != null)
        {
            OnGeneralAttackUpdated();
        }
    }

    //Every enemy on kill has chances to kill a hero
    public void KillHeroByChance(float multiplier)
    {
        // The kill delay starts at 5; each further step adds chance / 25 to the hit probability
        // until a roll succeeds or FinalBossTime is reached.
        int i = 5;
        float chance = multiplier * (1 - StatManager.GetStat(BonusCategory.ArtifactBossHeroKillChance));
        bool success = false;
        float hitChance = 0.01f;


        for (; i < Singleton<EnemyManager>.Instance.FinalBossTime; i++)
        {
            // Range(0, 101) on ints yields 0 to 100, so random runs 0.00 to 1.00.
            float random = UnityEngine.Random.Range(0, 101) * 0.01f;
            if (hitChance >= random)
            {
                success = true; break;
            }
            hitChance += (chance / 25);
        }

        Wave waveAtRoll = CurrentWave;
        new StopWatch("Hero Kill", i, stopWatch =>
        {
            // The kill is dropped if the wave changed during the delay, the boss kill already
            // failed, or the Hero Defence perk is active.
            if (success && waveAtRoll == CurrentWave && !CurrentStage.BossKillFailed && !mHeroDefencePerk)
            {
                List<Hero> heroes = mHeroes.Where(h => h.State == HeroState.Contracted).ToList();
                if (heroes.Count > 0)
                {
                    // With more than 15 contracted heroes, the victim is one of the last 10 in
                    // list order.
                    var hero = heroes.Count > 15 ? heroes[heroes.Count - UnityEngine.Random.Range(1, 11)] : heroes.PickOne();
                    hero.Die(false);
                    ProcessHeaderAlert("یکی از قهرمانان توسط رییس کشته شد", Color.red);
                }
            }
        });
    }

    public bool DoorUnderAttack
    {
        get
        {
            return mDoorCoroutine != null;
        }
        set
        {
            if (value)
            {
                if (mDoorCoroutine == null)
                {
                    // The coroutine reference doubles as the attack state; it repeats the sound,
                    // animation and shake every second until cleared.
                    mDoorCoroutine = DoorUnderAttackLoop();
                    StartCoroutine(mDoorCoroutine);
                }
            }
            else
            {
                if (mDoorCoroutine != null)
                {
                    StopCoroutine(mDoorCoroutine);
                    mDoorCoroutine = null;
                }
            }
        }
    }

    private IEnumerator DoorUnderAttackLoop()
    {
        while (true)
        {
            Singleton<SoundManager>.Instance.PlayDoorAttack();

            DoorAnimator.SetTrigger("Attack");
            CameraSahake.DoorShake();

            yield return new WaitForSeconds(1);
        }
    }



    // Scan all heroes to check for newly available ones
    private void CheckAndUnlockHeroes()
    {
        Currency current = Player.Coins;
        foreach (Hero hero in mHeroes)
            if (hero.State == HeroState.NotAvailable && current.Covers(Currency.CoinSack(hero.HeroData.BaseCost)))
                hero.Available(true);
    }

    #endregion

    #region IDataClient OffsetMethods

    void IDataClient.LoadDefaults()
    {
        mSavedStageLevel = 1;
        mSavedWaveLevel = 1;
        mBackGroundIndex = -1;
    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data)
    {
        mSavedStageLevel = (int)data["Stage"];
        mSavedWaveLevel = (int)data["Wave"];
        mSavedWaveData = data["WaveData"];
        // Set one below the target index because UnlockNewBackground increments before use; e.g.
        // stage 25 with 4 backdrops gives (2 % 4) - 1 = 1, shown as index 2.
        mBackGroundIndex = ((mSavedStageLevel / 10) % mStageData.BackGroundsInOrder.Length) - 1;
        mPreparingPrestige = (bool)data["PreparingPrestige"];
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        // While preparing prestige, the save resets progress to the stage kept by the stage memory
        // artifact, at least stage 1, wave 1 and no wave data.
        data["Stage"] = mPreparingPrestige ? Mathf.Max(1, (int)StatManager.GetStat(BonusCategory.ArtifactStageMemory)) : GameManager.CurrentStage.Level;
        // After a failed boss kill the wave count is saved instead of the current wave level.
        data["Wave"] = mPreparingPrestige ? 1 : GameManager.CurrentStage.BossKillFailed ? Singleton<EnemyManager>.Instance.WaveCount : GameManager.CurrentWave.Level;
        data["WaveData"] = mPreparingPrestige ? string.Empty : GameManager.CurrentWave.Serialize();
        data["PreparingPrestige"] = mPreparingPrestige;
    }

    void IDataClient.Startup()
    {
        // Unlock big bosses
        const int OffsetForMallekAnd5thBossThemes = 2;
        // The first two entries of BigBossOrder are skipped; one boss is unlocked per 5 saved
        // stages, capped by the remaining entries.
        for (int i = 0; i < mSavedStageLevel / 5 && i < mStageData.BigBossOrder.Length - OffsetForMallekAnd5thBossThemes; i++)
            Singleton<EnemyManager>.Instance.UnlockEnemyForPooling(mStageData.BigBossOrder[i + OffsetForMallekAnd5thBossThemes]);
        // Builds the saved stage through the null path of ProcessNewStage, which calls LoadStage
        // with the saved wave.
        ProcessNewStage(null);

        // Unlock hero 1, if not already unlocked
        if (mHeroes.Count > 0 && mHeroes[0].State == HeroState.NotAvailable)
            mHeroes[0].Available(false);
    }

    #endregion

    #region  IPrestigeClient

    void IPrestigeClient.GetReady()
    {
        mPreparingPrestige = true;
    }

    #endregion
}
