/*
 * Keeps the main game HUD in step with game state and routes the player to its windows. Start
 * subscribes to events from GameManager, PerkManager, EnemyManager, CosmeticManager,
 * AchievementManager and Messages. Those handlers rewrite the currency, wave, stage and boss
 * widgets and light the per-tab new markers in NewForButton. Update redraws wave health and the
 * boss timer every frame, while SetDpsText runs on a one-second timer to show damage rates. Bottom
 * tabs open and close through WindowSelect, which shares mLastIndexButton with CloseAllWindow, and
 * hero cards come from either the OnHeroAvailable event or IDataClient.Startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Utils;


/// <summary>
/// Holds the reference to all UI objects
/// </summary>
public class UIManager : Singleton<UIManager>, IDataClient {

    #region Private fields

    /// <summary>
    /// One card per hero; CreateHeroCard checks this list first, so a hero already listed gets no
    /// second card.
    /// </summary>
    private List<UIHeroButton> mHeroCards = new List<UIHeroButton>();

    /// <summary>
    /// Index of the open bottom tab in Windows and Buttons, or -1 when none is open; WindowSelect
    /// and CloseAllWindow keep it matched to the visible window.
    /// </summary>
    private int mLastIndexButton = -1;

    /// <summary>
    /// Ring index into DamageText for floating damage numbers; OnAttacksHit advances it and wraps
    /// it to 0 when it reaches DamageText.Length.
    /// </summary>
    private int mCounter;

    /// <summary>
    /// Looked up once in Start; SetDpsText reads its shots per second and whether it is firing.
    /// </summary>
    private Kamandaran mKamandaranSpell;

    /// <summary>
    /// Arash's TapCount at the previous SetDpsText call; subtracting it gives the taps made in the
    /// last second.
    /// </summary>
    private int mLastTapCount;
    /// <summary>
    /// True until the first background change, which BackgroundChangedCallback lets pass without a
    /// transition.
    /// </summary>
    private bool mStart = true;
    #endregion

    #region Public fields

    /// <summary>
    /// Its max is set to 1 in Start, and Update feeds it the fraction of wave health left.
    /// </summary>
    public Slider WaveHealthBar;
    public Text WaveHealthText;

    public Text WaveNumberText;
    public Text StageNumberText;

    public GameObject LeaveBossButton;
    public GameObject FightBossButton;

    public Text BossTime;

    public Text CoinText;
    public Text GemText;
    public Text RelicText;

    public Text ArashDPT;
    public Text HeroesDPS;
    public Text TotalDPS;
    public GameObject BossProgress;
    public Slider BossSlider;

    public Animator ProgressAnimation;
    public Animator WindowAniator;

    public UIAchivmentWindow AchievementWindow;
    /// <summary>
    /// Windows, Buttons and NewForButton share one tab index in WindowSelect; CloseAllWindow walks
    /// Windows.Length, so Buttons needs at least that many entries.
    /// </summary>
    public GameObject[] Windows;
    public GameObject[] Buttons;
    /// <summary>
    /// Tab new markers: this code lights 0 for avatars and cosmetics, 1 for heroes bought with
    /// money, 2 when relics cover the next artifact and 3 for charged perks; WindowSelect clears
    /// the marker of the tab it opens.
    /// </summary>
    public GameObject[] NewForButton;

    /// <summary>
    /// Pool of reusable floating damage labels, cycled through by mCounter.
    /// </summary>
    public Text[] DamageText;

    public UIItemShop ItemShop;
    public UiHeroInfo HeroInfo;
    public UIUserNameChange UserNameChange;
    public UIArtifactInfo ArtifactInfo;
    public UISetting SettingWindow;
    public UIMailBox MailBoxWindow;
    public UISpellInfo SpellInfo;
    public UIPerkInfo PerkInfo;
    public UiStatistic StatisticWindow;
    public GameObject MultiplierWindow;
    public UIRateUs RateUs;
    public UIOfferWindow OfferWindow;
    public UITutorialManager UITuterialManger;
    public UIQuestionWindow QuestionWindow;
    public UIGiftReward GiftWindow;
    public UIVideoWindow VideoWindow;
    public UIPrestigeTournoment PrestigeTournoment;
    public UILoading Loading;
    public UINewArtifactWindow NewArtifactExplain;
    public UIFXManager FxManager;
    public UItransitions Transition;
    public UIRewardManager RewardManager;
    public UITounomentWindow UiTornomentWindow;
    public UITournomentLeaderBoard UiLeaderBoardWindow;
    public UIGlobalLeaderBoard GlobalLeaderBoardWindow;
    public UIEventGift EventGiftWindow;
    public UITelegramWindow Telegramwindow;
    public UIBigReward BigReward;
    public UIPrestigeTransiton PrestigTransition;
    public UIAvatarWindow AvatarWindow;
    public UIRightBar RightBar;
    public UIDailyGiftWindow DailyGift;
    public UIEventWindow EventWindow;

    public GameObject UIHeroCart;
    public GameObject UIHeroCartParent;
    public Camera CosmeticCamera;
    public GameObject NewAchievementIcon;

    public GameObject CosmeticNew;
    public GameObject MailBoxNotification;

    public UIGiftCode UIGiftCode;

    #endregion

    #region Monobehavior callbacks

    /// <summary>
    /// CloseAllWindow runs first so every tab starts hidden with the animator idle. Linq First
    /// throws if Arash has no Kamandaran ability, so one must exist before this runs.
    /// </summary>
    private void Start() {
        CloseAllWindow();
        WaveHealthBar.maxValue = 1;
        mKamandaranSpell = Singleton<Arash>.Instance.Abilities.First(a => a is Kamandaran) as Kamandaran;
        // SetDpsText is started by name, first after 1 s and then every second; renaming that
        // method stops the call without any compile error.
        InvokeRepeating("SetDpsText", 1.0f, 1.0f);
        Singleton<GameManager>.Instance.OnGameStarted += OnGameStarted;
        Singleton<GameManager>.Instance.OnStageChanged += StageChanged;
        Singleton<GameManager>.Instance.OnWaveChanged += WaveChanged;
        Singleton<GameManager>.Instance.OnCoinChanged += CoinChanged;
        Singleton<GameManager>.Instance.OnGemChanged += OnGemChanged;
        Singleton<GameManager>.Instance.OnRelicChanged += OnRelicChanged;
        Singleton<PerkManager>.Instance.OnCharged += OnPerkCharged;
        Singleton<GameManager>.Instance.OnHeroAvailable += CreateHeroCard;
        Singleton<EnemyManager>.Instance.OnAttacksHit += OnAttacksHit;
        Singleton<GameManager>.Instance.OnBackChanged += BackgroundChangedCallback;
        Singleton<GameManager>.Instance.OnAvatarUnlock += AvatarUnlock;
        Singleton<CosmeticManager>.Instance.OnUnlocked += ItemOnUnlocked;
        ItemShop.SetData();
        UIPurchaseAction.Setup();
        // Kept so that OnDestroy can remove them from the static events.
        mOnAchievementReady = (type, loading) => UpdateNewAchievementIcon();
        mOnAchievementRewarded = type => UpdateNewAchievementIcon();
        mOnMessagesUpdate = () => { MailBoxNotification.SetActive(Messages.HasUnseenMessage);};
        AchievementManager.OnAchievementReady += mOnAchievementReady;
        AchievementManager.OnAchievementRewarded += mOnAchievementRewarded;
        Messages.OnUpdate += mOnMessagesUpdate;
        UpdateNewAchievementIcon();
        // Both preload coroutines run on this UIManager, so they stop if its object is disabled or
        // destroyed.
        StartCoroutine(UiLeaderBoardWindow.PreloadRows());
        StartCoroutine(GlobalLeaderBoardWindow.PreloadRows());

        // Opens the mailbox at launch when any message is both important and still unseen.
        if(Messages.All.Values.ToList().FirstOrDefault(msg => msg.IsImportant && !msg.IsSeen) != null) {
            MailBoxWindow.OpenWindow();
        }

    }

    /// <summary>
    /// Lights the tab-0 marker, the cosmetic marker and shop item marker 6, then refreshes the
    /// avatar window for the unlocked avatar.
    /// </summary>
    private void AvatarUnlock(PlayerAvatar avatar) {
        NewForButton[0].SetActive(true);
        CosmeticNew.SetActive(true);
        ItemShop.NewItem[6].SetActive(true);
        AvatarWindow.Refresh(avatar);

    }

    private void OnPerkCharged(Perk perk) {
        NewForButton[3].SetActive(true);
    }

    /// <summary>
    /// Fills the currency labels from Player and may schedule one promotion popup. Both blocks
    /// share PromotionWindowCount: a popup is scheduled 120 s later when the count is 0 or a
    /// multiple of 3, otherwise the count is bumped. Trace: count 1 becomes 2, then 3 on the next
    /// start, and the start after that schedules. The first block needs !Player.Rated and the
    /// second needs Player.Rated, so at most one runs per call.
    /// </summary>
    private void OnGameStarted() {
        SettingWindow.Refresh();
        RelicText.text = Player.Relics.Relics.ToString();
        GemText.text = Player.Gems.Gems.ToString();
        CoinText.text = Number.ToString(Player.Coins.Coins);
        if(Statistic.GetValueInt(StatisticType.AppLunched) >= 3 && !Player.Rated) {
            if(Player.PromotionWindowCount == 0 || Player.PromotionWindowCount % 3 == 0) {
                // Invoke finds the method by its string name, so OpenRateUs and OpenTlegramwindow
                // must keep those exact names.
                Invoke("OpenRateUs",120);                
            }
            else {
                Player.PromotionWindowCount++;
            }
        }
        // The Telegram window is for players who have already rated, have not claimed the Telegram
        // reward and have not opted out of the window.
        if(!Singleton<SocialNetWorkManager>.Instance.SocialNetworks[(int)SocialNetworkType.Telegram].Claimed && Player.Rated && !Player.DoNotShowTelegramWindow) {
            if(Player.PromotionWindowCount == 0 || Player.PromotionWindowCount % 3 == 0) {
                Invoke("OpenTlegramwindow", 120);
            }
            else {
                Player.PromotionWindowCount++;
            }
        }
    }

    /// <summary>
    /// Static shortcut so other windows can show a reward without holding the UIManager instance.
    /// </summary>
    public static void ShowReward(RewardType rewardType, float time, string typeText) {
        Singleton<UIManager>.Instance.RewardManager.ShowReward(rewardType, time, typeText);
    }

    /// <summary>
    /// Only cosmetics unlocked by stage level or prestige count light the markers; other unlock
    /// conditions leave them as they are.
    /// </summary>
    private void ItemOnUnlocked(Cosmetic cosmetic) {
        if(cosmetic.ConditionType == ConditionType.StageLevel || cosmetic.ConditionType == ConditionType.PrestigeCount) {
            NewForButton[0].SetActive(true);
            CosmeticNew.SetActive(true);
        }
            
    }

    /// <summary>
    /// After the label updates, the artifact tab marker turns on when relics cover the next
    /// artifact's cost, which is priced by how many artifacts are already available. This handler
    /// never turns the marker off.
    /// </summary>
    private void OnRelicChanged(Currency prevCredit, Currency newCredit) {
        RelicText.text = newCredit.Relics.ToString();
        if(Player.Relics.Covers(ArtifactManager.NewArtifactCost(ArtifactManager.AvailableArtifacts.Count)))
            NewForButton[2].SetActive(true);
    }

    private void OnGemChanged(Currency prevCredit, Currency newCredit) {
        GemText.text = newCredit.Gems.ToString();
    }

    /// <summary>
    /// Example: Damage 100, NoorIzadiBonus 0.5 and 4 new taps give 100 × 1.5 × 4 = 600 tap damage,
    /// and AllHeroesDPS 1000 with GhoreshGhoulAsaFactor 0.2 gives 1200. The total is 1800, plus
    /// ShotsPerSecond × Damage while Kamandaran is firing. The first label shows plain Damage, not
    /// the per-second tap figure.
    /// </summary>
    private void SetDpsText() {
        var totalHeroDamage = Singleton<GameManager>.Instance.AllHeroesDPS * (1 + Hero.GhoreshGhoulAsaFactor);
        // Taps since the last call; the one-second timer makes this a per-second count.
        var tapCount = Singleton<Arash>.Instance.TapCount - mLastTapCount;

        var spellDamage = mKamandaranSpell.ShotsPerSecond * Singleton<Arash>.Instance.Damage;
        var arashTapDamage = Singleton<Arash>.Instance.Damage * (1 + Singleton<Arash>.Instance.NoorIzadiBonus) * tapCount;

        var totalDamage = arashTapDamage + totalHeroDamage;
        if(mKamandaranSpell.State == AbilityState.Firing) {
            totalDamage += spellDamage;
        }

        ArashDPT.text = Number.ToString(Singleton<Arash>.Instance.Damage);
        HeroesDPS.text = Number.ToString(totalHeroDamage);
        TotalDPS.text = Number.ToString(totalDamage);

        // Stored last, so the next call measures only new taps.
        mLastTapCount = Singleton<Arash>.Instance.TapCount;
    }

    /// <summary>
    /// The first background event after start only clears mStart; later ones play the UI background
    /// transition.
    /// </summary>
    private void BackgroundChangedCallback(BackGround backGround) {
        if(!mStart) {
            Transition.ShowUIBackChange(backGround.BackImage);
        } else {
            mStart = false;
        }
    }

    /// <summary>
    /// Each new card widens the parent RectTransform by 140 on x so the row has room. The card
    /// spawns as a child at the parent's position, and a viaMoney hero lights the hero tab marker.
    /// </summary>
    private void CreateHeroCard(Hero hero, bool viaMoney) {

        if(mHeroCards.FirstOrDefault(card => card.Hero == hero) != null) {
            return;
        }
        var parent = UIHeroCartParent.transform;

        var parentTransform = UIHeroCartParent.GetComponent<RectTransform>();
        parentTransform.sizeDelta += new Vector2(140, 0);

        var card = Instantiate(UIHeroCart, parent.position, parent.rotation, parent).GetComponent<UIHeroButton>();
        card.Hero = hero;
        mHeroCards.Add(card);
        if(viaMoney)
            NewForButton[1].SetActive(true);

    }

    public void OpenOfferWindowAndSetOffer(Offer offer) {
        OfferWindow.OpenOfferWindow(offer);
    }

    /// <summary>
    /// Hero attacks show no text. For every other attack the slot index advances before use, so
    /// with 5 labels and mCounter at 0 the slots go 1, 2, 3, 4, 0. During a prestige the index
    /// still advances, but no label is shown.
    /// </summary>
    private void OnAttacksHit(List<Attack> attackList) {
        foreach(var attack in attackList) {

            if(attack.AttackerType == AttackerType.Hero) {
                continue;
            }

            mCounter++;

            if(mCounter == DamageText.Length) {
                mCounter = 0;
            }
            if(!Prestige.InProgress) {
                StartCoroutine(ShowDamageText(attack, mCounter));
            }
        }
    }

    /// <summary>
    /// Headshots get a hard camera shake, a fixed label and size 40; criticals get a soft shake,
    /// the damage and size 36; all others get the damage at size 26. The int overload of
    /// Random.Range gives an x offset from -15 to 14. The label hides after 0.8 s; if the ring
    /// returns to this slot sooner, the new text shows and this coroutine still hides it on its own
    /// schedule.
    /// </summary>
    private IEnumerator ShowDamageText(Attack attack, int counter) {

        if(attack.IsHeadShot) {
            Singleton<GameManager>.Instance.CameraSahake.Shake(ShakeType.Hard);
            DamageText[counter].text = UPersianUtils.RtlFix("شلیک به سر");
            DamageText[counter].fontSize = 40;

        }
        else if(attack.IsCritical) {
            Singleton<GameManager>.Instance.CameraSahake.Shake(ShakeType.Soft);
            DamageText[counter].text = Number.ToString(attack.RequestedDamage);
            DamageText[counter].fontSize = 36;
        }
        else {
            DamageText[counter].text = Number.ToString(attack.RequestedDamage);
            DamageText[counter].fontSize = 26;
        }
        DamageText[counter].transform.localPosition = new Vector3(UnityEngine.Random.Range(-15, 15), 0.0f, 0.0f);
        DamageText[counter].gameObject.SetActive(true);

        yield return new WaitForSeconds(.8f);

        DamageText[counter].gameObject.SetActive(false);
    }

    /// <summary>
    /// Nothing updates until a wave exists. The bar shows the fraction of wave HP left: 250 of 1000
    /// gives 0.25, inside the 0 to 1 range set in Start.
    /// </summary>
    private void Update() {
        if(GameManager.CurrentWave == null) {
            return;
        }
        var enemyHealth = EnemyManager.CurrentHPSum;
        WaveHealthText.text = Number.ToString(enemyHealth);
        WaveHealthBar.value = (float)(enemyHealth / GameManager.CurrentWave.WaveHP);
        // In a boss wave the timer shows one decimal place, so 12.345 shows as 12.3, and the
        // slider's max comes from FinalBossTime in WaveChanged.
        if(GameManager.CurrentWave.IsBossWave()) {
            BossTime.text = string.Format("{0:0.0}", GameManager.CurrentWave.RemainingTime);
            BossSlider.value = GameManager.CurrentWave.RemainingTime;
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// With no messages, a dialog appears instead of an empty mailbox.
    /// </summary>
    public void OpenMailbox() {
        if(Messages.All.Count == 0)
            Dialog.Show(DialogType.Dialog,"پیامی برای نمایش ندارید");
        else
            MailBoxWindow.OpenWindow();
    }

    private void OpenRateUs() {
        RateUs.OpenWindow();
    }

    private void OpenTlegramwindow() {
        Telegramwindow.OpenWindow();
    }

    public void OpenLeaderBoard() {
          GlobalLeaderBoardWindow.OpenWindow();
    }

    public void OpenSettingWindow() {
        SettingWindow.OpenWindow();
    }

    public void OpenItemShop() {
        ItemShop.OpenWindow();
    }

    /// <summary>
    /// Example: wave level 3 of 10 shows 3/10. The fight-boss button shows when the stage's boss
    /// kill failed, and leave-boss shows only in a boss wave that has not failed. The wave number
    /// hides during a boss wave.
    /// </summary>
    private void WaveChanged(Wave prevWave, Wave newWave) {
        WaveNumberText.text = string.Format("{0}/{1}", newWave.Level, Singleton<EnemyManager>.Instance.WaveCount);

        var showBossButton = GameManager.CurrentStage.BossKillFailed;
        FightBossButton.SetActive(showBossButton);
        LeaveBossButton.SetActive(!showBossButton && newWave.IsBossWave());
        WaveNumberText.gameObject.SetActive(!newWave.IsBossWave());
        BossSlider.maxValue = Singleton<EnemyManager>.Instance.FinalBossTime;


        if(GameManager.CurrentWave.IsBossWave()) {
            ProgressAnimation.SetBool("Boss", true);
            BossProgress.SetActive(true);

        }
        else {
            ProgressAnimation.SetBool("Boss", false);
            BossProgress.SetActive(false);
        }
    }

    private void StageChanged(Stage prevStage, Stage newStage) {
        StageNumberText.text = newStage.Level.ToString();
    }

    private void CoinChanged(Currency prevCredit, Currency newCredit) {
        CoinText.text = Number.ToString(newCredit.Coins);
    }
    #endregion

    #region Button Callbacks

    /// <summary>
    /// Tabs 0 and 1 also show the multiplier window. Pressing the open tab closes it and idles the
    /// animator, opening from none plays the show animation, and switching hides the old tab
    /// without replaying. Example: tap 2 shows it, tap 4 hides 2 and shows 4, tap 4 again closes it
    /// and the index goes back to -1. Opening a tab clears its new marker.
    /// </summary>
    public void WindowSelect(int index) {
        if(index < 2)
            MultiplierWindow.SetActive(true);
        else
            MultiplierWindow.SetActive(false);


        if(mLastIndexButton == index) {
            WindowAniator.SetInteger("State", (int)AnimationStates.UIIdle);
            Buttons[index].SetActive(false);
            Windows[index].SetActive(false);
            mLastIndexButton = -1;
            return;
        }
        else if(mLastIndexButton == -1) {
            WindowAniator.SetInteger("State", (int)AnimationStates.UIShow);
        }
        else {
            Buttons[mLastIndexButton].SetActive(false);
            Windows[mLastIndexButton].SetActive(false);
        }

        mLastIndexButton = index;
        Buttons[mLastIndexButton].SetActive(true);
        Windows[mLastIndexButton].SetActive(true);
        Singleton<SoundManager>.Instance.PlayChangeTab();
        NewForButton[mLastIndexButton].SetActive(false);

    }

    /// <summary>
    /// Hides every tab and its button and resets the animator and mLastIndexButton. These resets
    /// sit inside the loop, so with an empty Windows array they do not run.
    /// </summary>
    public void CloseAllWindow() {
        for(int i = 0; i < Windows.Length; i++) {
            Buttons[i].SetActive(false);
            Windows[i].SetActive(false);
            WindowAniator.SetInteger("State", (int)AnimationStates.UIIdle);
            mLastIndexButton = -1;
        }
    }

    /// <summary>
    /// Button callbacks that pass straight to the current stage and wave.
    /// </summary>
    public void JumpToBossFight() {
        GameManager.CurrentStage.JumpToBossFight();
    }

    public void LeaveBossFight() {
        GameManager.CurrentWave.Cancel();
    }
    #endregion

    AchievementManager.AchievementReadyCallback mOnAchievementReady;
    AchievementManager.AchievementRewardedCallback mOnAchievementRewarded;
    Action mOnMessagesUpdate;

    void OnDestroy() {
        AchievementManager.OnAchievementReady -= mOnAchievementReady;
        AchievementManager.OnAchievementRewarded -= mOnAchievementRewarded;
        Messages.OnUpdate -= mOnMessagesUpdate;
    }

    /// <summary>
    /// The update is skipped when no icon is assigned; otherwise the icon shows while any
    /// achievement reward is unclaimed.
    /// </summary>
    private void UpdateNewAchievementIcon() {
        if(NewAchievementIcon != null) {
            NewAchievementIcon.SetActive(Singleton<AchievementManager>.Instance.GetCountOfUnclaimedRewards() > 0);
        }
    }

    #region IDataClient implementation

    /// <summary>
    /// UIManager saves no state: defaults, load and save do nothing, and only Startup acts.
    /// </summary>
    void IDataClient.LoadDefaults() {

    }

    void IDataClient.LoadData(Version serializationVersion, Dictionary<string, object> data) {

    }

    void IDataClient.SaveData(ref Dictionary<string, object> data) {

    }

    /// <summary>
    /// Rebuilds cards for every hero that is no longer NotAvailable; false keeps the new markers
    /// off while loading.
    /// </summary>
    void IDataClient.Startup() {
        // Heroes that already got a card through OnHeroAvailable are passed over by
        // CreateHeroCard's duplicate check.
        foreach(var hero in Singleton<GameManager>.Instance.Heroes) {
            if(hero.State != HeroState.NotAvailable)
                CreateHeroCard(hero, false);
        }
    }

    #endregion
}
