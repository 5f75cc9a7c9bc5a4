/*
 * Builds the MainGame user interface in code as a tree of objects under one root, and hands the
 * tabs, windows, prefabs and texts to UIManager and the other UI components through their fields.
 * UI creates the root first and stores it in mCanvas, because Window parents every closed window
 * under it. Buttons with a listener go through Wire, which also files them in the Buttons
 * dictionary under the name of what they do, so a command can find and press them. UI also keeps
 * the tab buttons and Arash's upgrade button in statics, and Tutorials reads these to build steps
 * that end on a click, so UI has to run before Tutorials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The MainGame UI: the HUD, the four tabs (Arash, heroes, artifacts, shop) and the windows,
    /// with the prefabs of their rows and cards. Texts, images and buttons that carry no data are
    /// the engine's placeholders.
    /// </summary>
    public static partial class SceneBuilder
    {
        /// <summary>
        /// The scene's buttons by what their onClick does, as a click command names it.
        /// </summary>
        public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();

        /// <summary>
        /// The UI root, set at the start of UI and read by Window; any Window call made before UI
        /// runs has no parent to attach to.
        /// </summary>
        static GameObject mCanvas;
        /// <summary>
        /// Filled by UI in the order Arash, heroes, artifacts, shop, which matches
        /// UIManager.Windows, so Tutorials can use index 0 for the Arash tab and 1 for the heroes
        /// tab.
        /// </summary>
        static Button[] mTabButtons;
        /// <summary>
        /// Kept so the ArashUpgrade tutorial can wait for a click on this exact button.
        /// </summary>
        static Button mArashUpgradeButton;

        /// <summary>
        /// A closed window under the UI root.
        /// </summary>
        static T Window<T>(string name, Action<T> setup = null) where T : Component
        {
            // The window starts inactive, so nothing shows until the game opens it.
            return New(name, mCanvas, setup, false);
        }

        /// <summary>
        /// Makes one Text child per name and returns them in the same order, so element i of the
        /// result belongs to name i.
        /// </summary>
        static Text[] Texts(GameObject parent, params string[] names)
        {
            return names.Select(n => New<Text>(n, parent)).ToArray();
        }

        /// <summary>
        /// For example, Names("Skill", 3) gives Skill0, Skill1 and Skill2.
        /// </summary>
        static string[] Names(string prefix, int count)
        {
            return Many(count, i => prefix + i);
        }

        static UIManager UI(Ability[] abilities)
        {
            mCanvas = Obj("UIManager");
            var ui = mCanvas;

            // The four tab windows all start inactive; UIManager.WindowSelect decides which one is
            // shown.
            var arashTab = New<UIArashWindow>("ArashWindow", ui, null, false);
            mArashUpgradeButton = Wire(New<Button>("UpgradeButton", arashTab.gameObject), "UIArashWindow.UpgradeArash", arashTab.UpgradeArash);
            for (int i = 0; i < abilities.Length; i++)
            {
                var ability = abilities[i];
                // One spell card per ability, in the same order as the spell bar buttons below.
                New<ArashSpellCard>("SpellCard" + i, arashTab.gameObject, c => c.Ability = ability);
            }
            var heroesTab = Obj("HeroesWindow", ui, false);
            var heroList = Obj("HeroList", heroesTab);
            var artifactTab = New<UIArtifactWindow>("ArtifactWindow", ui, w =>
            {
                // The artifact window gets a card prefab to clone and a Content object for the
                // clones to go under.
                w.CardPrefab = Prefab<UIArtifactCard>("ArtifactCard").gameObject;
                w.Content = Obj("Content", w.gameObject);
            }, false);
            var shopTab = New<UIShopWindow>("ShopWindow", ui, s =>
            {
                s.PerkCard = Prefab<UIPerkCard>("PerkCard").gameObject;
                s.InAppPurchesCard = Prefab<UIIAPCard>("IAPCard").gameObject;
                s.SocialCard = Prefab<UISocialCard>("SocialCard").gameObject;
                s.PerkCardParent = Obj("Content", s.gameObject);
            }, false);

            var spellBar = Obj("SpellBar", ui);
            // Each spell button is named after its ability and is handed to UISpellManger in
            // ability order.
            var spellButtons = abilities.Select(a => New<UISpellButton>(a.name, spellBar, b => b.Ability = a)).ToArray();
            Add<UISpellManger>(spellBar, s => s.Abilitties = spellButtons);
            // The slider has three stops: 1x, 10x, 100x.
            var multiplier = New<UIMultyplierWindow>("MultiplierWindow", ui, m => m.Slider = New<Slider>("Slider", m.gameObject, s => s.maxValue = 2));
            New<UICurrencyDroped>("CurrencyDrop", ui);
            // This field takes the prefab's component itself, not its gameObject as the other
            // prefab fields do.
            New<UIPointerVfxManger>("PointerVfx", ui, p => p.VfxBaseObject = Prefab<UIPointerVfx>("PointerVfx"));
            var cosmeticCamera = Obj("CosmeticCamera", ui);
            Add<Animator>(cosmeticCamera);

            // Built with NewPrefab instead of Prefab<T> because the card needs both an Animator
            // and a UIHeroButton on the same root.
            var heroCard = EngineLoop.NewPrefab("HeroCard");
            Add<Animator>(heroCard);
            // One skill icon per HeroSkills entry, made as children of the prefab so every cloned
            // card carries them.
            Add<UIHeroButton>(heroCard, b => b.AbilitiesIcon = Many(HeroSkills.Length, i => New<Image>("Skill" + i, heroCard)));

            var manager = Add<UIManager>(ui, u =>
            {
                // The order of this array sets the meaning of the index passed to WindowSelect by
                // the tab buttons below.
                u.Windows = new[] { arashTab.gameObject, heroesTab, artifactTab.gameObject, shopTab.gameObject };
                u.Buttons = Many(4, i => Obj("TabSelected" + i, ui, false));
                u.NewForButton = Many(4, i => Obj("TabNew" + i, ui, false));
                u.DamageText = Many(5, i => New<Text>("DamageText" + i, ui, null, false));
                u.MultiplierWindow = multiplier.gameObject;
                u.BossProgress = Obj("BossProgress", ui, false);
                u.BossTime = New<Text>("BossTime", u.BossProgress);
                u.UIHeroCart = heroCard;
                u.UIHeroCartParent = heroList;
                // The camera goes on the object that already holds the cosmetic Animator.
                u.CosmeticCamera = Add<Camera>(cosmeticCamera);

                u.AchievementWindow = Window<UIAchivmentWindow>("AchievementWindow", w =>
                {
                    // One card per AchievementType member, each with five star objects as
                    // children.
                    w.AchivmentCard = Many(Enum.GetValues(typeof(AchievementType)).Length, i =>
                        New<UIAchivmentCard>("Achievement" + i, w.gameObject, c => c.Stars = Many(5, k => Obj("Star" + k, c.gameObject))));
                    // Images are named after the cards, so image i pairs with card i.
                    w.AhivmentImage = w.AchivmentCard.Select(c => Art(c.name)).ToArray();
                });
                u.ItemShop = Window<UIItemShop>("ItemShop", w =>
                {
                    var types = Enum.GetValues(typeof(CosmeticType)).Cast<CosmeticType>().ToArray();
                    // One inactive tab per CosmeticType member; each tab calls CosmeticCard, so
                    // each gets its own prefab.
                    w.Tabs = types.Select(t => New<UICosmeticWindow>(t.ToString(), w.gameObject, c =>
                    {
                        c.Type = t;
                        c.CardPrefab = CosmeticCard();
                        c.Content = Obj("Content", c.gameObject).transform;
                    }, false)).ToArray();
                    w.TabsButton = Many(types.Length, i => Obj("TabButton" + i, w.gameObject, false));
                    // This array has one entry more than there are cosmetic types.
                    w.NewItem = Many(types.Length + 1, i => Obj("NewItem" + i, w.gameObject, false));
                    w.StatTitel = types.Select(t => t.GetDescription()).ToArray();
                });
                u.HeroInfo = Window<UiHeroInfo>("HeroInfo", w => w.SkillTexts = Texts(w.gameObject, Names("Skill", HeroSkills.Length)));
                u.UserNameChange = Window<UIUserNameChange>("UserNameChange");
                u.ArtifactInfo = Window<UIArtifactInfo>("ArtifactInfo");
                u.SettingWindow = Window<UISetting>("Setting", w =>
                {
                    w.MusicButton = SettingButton("MusicButton", w.gameObject);
                    w.SoundButton = SettingButton("SoundButton", w.gameObject);
                    w.GraphicButton = SettingButton("GraphicButton", w.gameObject);
                    w.SoundFx = new AudioMixer { name = "SoundFx" };
                    w.Music = new AudioMixer { name = "Music" };
                });
                u.MailBoxWindow = Window<UIMailBox>("MailBox", w => w.MessagePrefab = Prefab<UIMessageItem>("Message").gameObject);
                u.SpellInfo = Window<UISpellInfo>("SpellInfo");
                u.PerkInfo = Window<UIPerkInfo>("PerkInfo");
                // The value texts take the StatisticType names in enum order, so Values[i] lines
                // up with the i-th name.
                u.StatisticWindow = Window<UiStatistic>("Statistic", w => w.Values = Texts(w.gameObject, Enum.GetNames(typeof(StatisticType))));
                u.RateUs = Window<UIRateUs>("RateUs");
                u.OfferWindow = Window<UIOfferWindow>("Offer", w =>
                {
                    // One inactive perk object and one count text per PerkTable entry.
                    w.PerksGameobject = Many(PerkTable.Length, i => Obj("Perk" + i, w.gameObject, false));
                    w.PerkCount = Texts(w.gameObject, Names("PerkCount", PerkTable.Length));
                });
                u.UITuterialManger = New<UITutorialManager>("Tutorial", ui, t =>
                {
                    t.Panel = Obj("Panel", t.gameObject, false);
                    t.ExplanationText = New<Text>("Explanation", t.Panel);
                    t.StepText = New<Text>("Step", t.Panel);
                });
                u.QuestionWindow = Window<UIQuestionWindow>("Question");
                u.GiftWindow = Window<UIGiftReward>("GiftReward");
                u.VideoWindow = Window<UIVideoWindow>("Video");
                u.PrestigeTournoment = Window<UIPrestigeTournoment>("PrestigeTournament");
                // The loading screen is active from the start, while its two content panels are
                // not.
                u.Loading = New<UILoading>("Loading", ui, l => l.LoadingContent = Many(2, i => New<UILoadingContent>("Content" + i, l.gameObject, null, false)));
                u.NewArtifactExplain = Window<UINewArtifactWindow>("NewArtifact", w => w.Panel = Many(2, i => Obj("Panel" + i, w.gameObject, false)));
                New<UINewArtifact>("ArtifactPopup", ui);
                u.FxManager = New<UIFXManager>("Fx", ui);
                u.Transition = New<UItransitions>("Transition", ui, t => t.BackChange = Obj("BackChange", t.gameObject, false));
                u.RewardManager = New<UIRewardManager>("Rewards", ui, r =>
                {
                    // The fade-out clip's animation event frees the window at its end.
                    r.RewardWindow = Many(3, i => New<RewardWindow>("Reward" + i, r.gameObject,
                        w => w.Animator = Add<Animator>(w.gameObject, a => a.runtimeAnimatorController = Controller("FadeOut", null, 0.5f, "Reset")), false));
                    // One image per RewardType name, in the enum's order.
                    r.Image = Enum.GetNames(typeof(RewardType)).Select(Art).ToArray();
                });
                u.UiTornomentWindow = Window<UITounomentWindow>("Tournament");
                u.UiLeaderBoardWindow = Window<UITournomentLeaderBoard>("TournamentLeaderBoard", w =>
                {
                    // Each leaderboard window makes its own Line prefab instead of sharing one.
                    w.LinePrefab = Prefab<UILeaderBoardLine>("Line").gameObject;
                    w.PrizePrefab = Prefab<UIRankPrize>("RankPrize").gameObject;
                    w.Rows = Obj("Rows", w.gameObject).transform;
                    w.Prizes = Obj("Prizes", w.gameObject).transform;
                });
                u.GlobalLeaderBoardWindow = Window<UIGlobalLeaderBoard>("LeaderBoard", w =>
                {
                    w.LinePrefab = Prefab<UILeaderBoardLine>("Line").gameObject;
                    w.Rows = Obj("Rows", w.gameObject).transform;
                });
                u.EventGiftWindow = Window<UIEventGift>("EventGift");
                u.Telegramwindow = Window<UITelegramWindow>("Telegram");
                u.BigReward = New<UIBigReward>("BigReward", ui);
                u.PrestigTransition = New<UIPrestigeTransiton>("PrestigeTransition", ui);
                u.AvatarWindow = Window<UIAvatarWindow>("Avatar", w =>
                {
                    // Each avatar item gets a Button on its root, so a clone can be clicked.
                    w.AvatarItemPrefab = Prefab<UIAvatarItem>("AvatarItem", a => Add<Button>(a.gameObject)).gameObject;
                    w.ContentParent = Obj("Content", w.gameObject);
                });
                u.RightBar = New<UIRightBar>("RightBar", ui, r => r.DailyGift = Label("DailyGift", r.gameObject, "هدیه روزانه", false));
                // One day text per GiftTable entry.
                u.DailyGift = Window<UIDailyGiftWindow>("DailyGift", w => w.DayTexts = Texts(w.gameObject, Names("Day", GiftTable.Length)));
                u.EventWindow = Window<UIEventWindow>("SpecialEvent", w =>
                {
                    w.ActivityLinePrefab = Prefab<UIActivityScoreLine>("ActivityLine").gameObject;
                    w.LinePrefab = Prefab<UILeaderBoardLine>("Line").gameObject;
                    w.ActivityRows = Obj("ActivityRows", w.gameObject).transform;
                    w.Rows = Obj("Rows", w.gameObject).transform;
                });
                u.UIGiftCode = New<UIGiftCode>("GiftCode", ui);
            });
            // Neither of these windows is stored in a field; both are left inactive under the UI
            // root like the other windows.
            Window<UIPrestigeWindow>("Prestige");
            Window<UICast>("Cast", c => c.Speed = 50);

            // The tab buttons: their onClick is the scene's listener on UIManager.WindowSelect.
            mTabButtons = Many(4, i => Wire(New<Button>(new[] { "ArashTab", "HeroesTab", "ArtifactsTab", "ShopTab" }[i], ui), "UIManager.WindowSelect " + i, () => manager.WindowSelect(i)));
            // Returned so the caller can set up the rest of MainGame against this UIManager.
            return manager;
        }

        /// <summary>
        /// Adds the action as an onClick listener and files the button under the click name. A
        /// repeated name replaces the button that was filed before it.
        /// </summary>
        static Button Wire(Button button, string click, UnityEngine.Events.UnityAction action)
        {
            button.onClick.AddListener(action);
            Buttons[click] = button;
            return button;
        }

        static UISettingButton SettingButton(string name, GameObject parent)
        {
            // A settings button with three state icons, all of them active when built.
            return New<UISettingButton>(name, parent, b => b.StateIcons = Many(3, i => Obj("State" + i, b.gameObject)));
        }

        /// <summary>
        /// Builds a fresh prefab on every call; the Gem object gets an Image and the Buy object
        /// gets a Button.
        /// </summary>
        static GameObject CosmeticCard()
        {
            return Prefab<UICosmeticCard>("CosmeticCard", c =>
            {
                c.Gem = Obj("Gem", c.gameObject);
                Add<Image>(c.Gem);
                c.Buy = Obj("Buy", c.gameObject);
                Add<Button>(c.Buy);
            }).gameObject;
        }

        /// <summary>
        /// The tutorial: its sequences, each step with its text and the condition that ends it.
        /// BuyAHero comes last: TutorialManager.Refresh lets the fairy fly once it has started.
        /// </summary>
        static TutorialSequence[] Tutorials()
        {
            // Every step's click condition points to a button built by UI, so these entries are
            // only filled in correctly after UI has run.
            return new[]
            {
                Sequence(TutorialSequences.Shooting, Step("برای تیراندازی روی صفحه بزنید", TutorialStepCondition.GenericClick)),
                Sequence(TutorialSequences.ArashUpgrade, Step("آرش را ارتقا دهید", TutorialStepCondition.ButtonClick, mTabButtons[0]),
                    Step("روی ارتقا بزنید", TutorialStepCondition.ButtonClick, mArashUpgradeButton)),
                Sequence(TutorialSequences.FirstBoss, Step("رییس آمد! پیش از تمام شدن زمان او را بکشید", TutorialStepCondition.Timed, null, 3)),
                Sequence(TutorialSequences.FirsBossKill, Step("آفرین! به مرحله بعد رفتید", TutorialStepCondition.Timed, null, 3)),
                Sequence(TutorialSequences.FirstBossLoss, Step("آرش را قوی تر کنید و دوباره بجنگید", TutorialStepCondition.Timed, null, 3)),
                Sequence(TutorialSequences.BuyAHero, Step("یک قهرمان بخرید", TutorialStepCondition.ButtonClick, mTabButtons[1]),
                    Step("قهرمانان خودشان می جنگند", TutorialStepCondition.Timed, null, 3)),
            };
        }

        /// <summary>
        /// The editor title is just the enum name, for example "Shooting".
        /// </summary>
        static TutorialSequence Sequence(TutorialSequences name, params TutorialStepData[] steps)
        {
            return new TutorialSequence { EditorTitle = name.ToString(), Name = name, Steps = steps };
        }

        /// <summary>
        /// The same text fills both StepName and ExplainText, and every step uses the "Pointer"
        /// animation flag. Click steps keep seconds at 0, while timed steps pass 3.
        /// </summary>
        static TutorialStepData Step(string text, TutorialStepCondition condition, Button button = null, float seconds = 0)
        {
            return new TutorialStepData { StepName = text, ExplainText = text, Condition = condition, ButtonClickCondition = button, AnimationBool = "Pointer", TimeForHide = seconds };
        }
    }
}
