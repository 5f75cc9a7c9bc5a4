/*
 * Assembles the whole MainGame scene in one pass. It builds the camera rig and door, the data
 * managers, Arash with his arrow pools and abilities, his cosmetics, the inactive heroes, the
 * perks, the enemy field and coin pool, the UI and tutorial, and the test components. It then adds
 * GameManager and the objects that look it up, and finally the DataStore. The creation order
 * matters: components handed to a later manager must exist first, UI must be built before the
 * tutorial reads its tab buttons, and the DataStore's node list fixes the order in which data
 * clients start up. Tables and builders from GameData supply most of the values.
 */
using System.Linq;
using InputData;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The MainGame scene: the castle, Arash, his abilities, the heroes, the enemies, the managers
    /// and the UI, joined as the scene file joins them.
    /// </summary>
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Each local kept here is handed to a later component, so moving a creation below its
        /// first use breaks the build.
        /// </summary>
        static void MainGame()
        {
            // The rig, created at (-10, 5, 0), holds the main camera. EnemyManager takes both
            // objects, and GameManager gets the Camera and the CameraShake from the camera object.
            var rig = Obj("CameraRig", null, -10, 5, 0);
            var cameraObj = Obj("Main Camera", rig);
            var camera = Add<Camera>(cameraObj);
            var shake = Add<CameraShake>(cameraObj);
            // The door is where enemies head. Its transform becomes EnemyManager's Target, and the
            // Animator added to it later becomes GameManager's DoorAnimator.
            var door = Obj("Door", null, 0, 0, 0);

            New<InputManager>("InputManager");
            var player = New<Player>("Player", null, p => p.DefaultPlayerName = "Player");
            var statistics = New<Statistic>("Statistics");
            var achievements = New<AchievementManager>("AchievementManager", null, a => a.Achievements = Achievements());
            // Each avatar's ID and art name come from its position in AvatarTable; for example,
            // the third entry becomes ID 2 with image Avatar2.
            var avatars = New<AvatarManager>("AvatarManager", null, a => a.Avatars = AvatarTable.Select((type, i) =>
                new PlayerAvatar { ID = i, Name = "Avatar" + i, ConditionType = type, Image = Art("Avatar" + i) }).ToList());
            var artifacts = New<ArtifactManager>("ArtifactManager", null, a =>
            {
                a.Artifacts = Artifacts();
                a.BaseRareCost = 100;
                a.SpecialCap = 2;
                a.NormalCap = 5;
                a._rareArtifactsPrices = new[] { 100, 200, 300 };
            });
            var social = New<SocialNetWorkManager>("SocialNetWorkManager", null, s => s.SocialNetworks = SocialNetworks());
            New<IAPData>("IAPData", null, d => d.IAPContent = GemPacks());
            New<OfferManager>("OfferManager", null, o => o.Offers = Offers());
            var gifts = New<DailyGiftManager>("DailyGiftManager", null, d => d.Gifts = GiftTable.Select(g => new DailyGift { Type = g.Type, Count = g.Count }).ToArray());
            New<TournomentData>("TournomentData", null, t => t.RankReward = RankRewards());
            New<SoundManager>("SoundManager", null, s =>
            {
                s.ArashSpellEffect = Clips("ArashDLG", 6);
                s.EnemyHitEffect = Clips("EnemyHit", 2);
                s.EnemyDieEffect = Clips("EnemyDie", 2);
                s.EnemyAttackEffect = Clips("EnemyAttack", 2);
                s.ItemShopSound = Clips("ItemShop", 7);
                s.BoosAudios = Clips("Boss", 2);
            });
            New<ResolutionManager>("ResolutionManager", null, r =>
            {
                r.Aspect4_3 = new Vector2(1024, 768);
                r.Aspect3_2 = new Vector2(1080, 720);
                r.Aspect8_5 = new Vector2(1280, 800);
                r.Aspect5_3 = new Vector2(1280, 768);
                r.Aspect16_9 = new Vector2(1280, 720);
                r.TimeToChangeQualityAuto = 10;
            });

            // Arash, his arrows and his abilities
            var arrow = EngineLoop.NewPrefab("Arrow");
            var arashObj = Obj("Arash", null, 2, 1, 0);
            var arash = Add<Arash>(arashObj, a =>
            {
                // The Animator is added to Arash's object and stored on Arash in one step. Its
                // controller has a single Shoot trigger state, tagged Shooting and 0.3 long.
                a.Anim = Add<Animator>(arashObj, m => m.runtimeAnimatorController = Controller("Shoot", "Shooting", 0.3f));
                a.Arrow = arrow;
                a.ArrowNumber = 10;
            });
            // Arash's own arrow pool is a child of his object and holds ten arrows from the shared
            // Arrow prefab at speed 100.
            New<BulletPool>("BulletPool", arashObj, b => { b.Bullet = arrow; b.Count = 10; b.Speed = 100; });
            var abilityRoot = Obj("Abilities");
            // Creates one child of Abilities per AbilityTable row from the row's type and casts it
            // to Ability, so the array keeps table order: index 0 is Kamandaran and index 4 is
            // GanjeGharoon. Every ability gets the same durations, level step and price
            // multiplier; only the name, art and unlock level differ.
            var abilities = AbilityTable.Select(row => (Ability)EngineLoop.Add(Obj(row.Key, abilityRoot), row.Type, c =>
            {
                var a = (Ability)c;
                a.Name = row.Name;
                a.Image = Art(row.Key);
                a.Explain = "+{0}% " + row.Name;
                a.AvailablityLevel = row.Level;
                a.BaseFireDuration = 30;
                a.BaseChargeDuration = 600;
                a.LevelUpStat = 5;
                a.PriceMultiplier = 5;
                // Only RadAsa gets a Simorgh child, which has its own AudioSource and Animator.
                var radAsa = a as RadAsa;
                if (radAsa != null)
                {
                    radAsa.Simorgh = Obj("Simorgh", a.gameObject);
                    Add<AudioSource>(radAsa.Simorgh);
                    Add<Animator>(radAsa.Simorgh);
                }
            })).ToArray();
            // Kamandaran, at abilities[0], gets its own arrow pool under its object, sized like
            // Arash's.
            New<BulletPool>("BulletPool", abilities[0].gameObject, b => { b.Bullet = arrow; b.Count = 10; b.Speed = 100; });
            var body = Obj("Body", arashObj);
            // All six cosmetic kinds put their objects under Arash's Body, and the Renderer on
            // that Body becomes the manager's ArashBody.
            var cosmetics = New<CosmeticManager>("CosmeticManager", null, c =>
            {
                c.ArashBody = Add<Renderer>(body);
                c.Kaman = Cosmetics(CosmeticType.Kaman, body);
                c.Kolah = Cosmetics(CosmeticType.Kolah, body);
                c.RadeTir = Cosmetics(CosmeticType.RadeTir, body);
                c.MochBand = Cosmetics(CosmeticType.MochBand, body);
                c.Lebas = Cosmetics(CosmeticType.Lebas, body);
                c.HaleNoor = Cosmetics(CosmeticType.HaleNoor, body);
            });

            // The heroes wait, inactive, until they are hired.
            var heroes = Many(HeroTable.Length, i =>
            {
                var go = Obj(HeroTable[i].En, null, false);
                // Heroes stand at x = 4 with z = 2i - 3, so the four heroes sit at z -3, -1, 1 and
                // 3.
                go.transform.position = new Vector3(4, 0, 2 * i - 3);
                // Melee heroes move with a NavMeshAgent at speed 6 and get sword sounds. Range
                // heroes instead get a pool of five arrows at speed 60. Both kinds are returned as
                // Hero so they share one array.
                if (HeroTable[i].Type == AttackType.Melee)
                {
                    Add<Animator>(go);
                    Add<AudioSource>(go);
                    Add<NavMeshAgent>(go, n => n.speed = 6);
                    return (Hero)Add<MeleeHero>(go, h => { h.AttackAnimationDuration = 0.5f; h.AttackSound = Clips("Sword", 2); });
                }
                New<BulletPool>("BulletPool", go, b => { b.Bullet = arrow; b.Count = 5; b.Speed = 60; });
                return Add<RangeHero>(go);
            });
            // Each perk is created as a child of the PerkManager object in PerkTable order, and
            // all of them exist before the PerkManager component is added.
            var perkManager = Obj("PerkManager");
            foreach (var row in PerkTable)
            {
                EngineLoop.Add(Obj(row.Type.Name, perkManager), row.Type, c =>
                {
                    var p = (Perk)c;
                    p.Name = row.Name;
                    p.Price = row.Price;
                    p.Duration = row.Duration;
                    p.Descreption = row.Name;
                    p.PerkSprite = Art(row.Type.Name);
                });
            }
            var perks = Add<PerkManager>(perkManager);

            // The battlefield: enemies run from the spawn points to the door.
            New<EnemyManager>("EnemyManager", null, m =>
            {
                m.Arash = arashObj;
                m.CamParrent = rig;
                m.Camera = cameraObj;
                m.Target = door.transform;
                m.GoldChestChance = 0.05f;
                m.BaseWaveCount = 5;
                m.EnemiesInWave = 4;
                m.BossTime = 30;
                m.AttackBorderX = 3;
                m.EnemyPoolPopulation = 8;
                m.SleepPosition = Obj("SleepPosition", null, 0, -100, 0).transform;
                // Spawn points sit at x 45, 50 and 55 with z -4, 0 and 4, far from the door at the
                // origin. The sleep position lies 100 units below the origin.
                m.EnemySpawnPoints = Many(3, i => Obj("SpawnPoint" + i, null, 45 + 5 * i, 0, 4 * i - 4).transform);
            });
            // Twenty inactive coins are made under the CoinPool object before the CoinPool
            // component itself is added.
            var coins = Obj("CoinPool", null, 5, 0, 0);
            for (int i = 0; i < 20; i++)
                New<Coin>("Coin" + i, coins, null, false);
            Add<CoinPool>(coins, c => { c.MinForce = 1; c.MaxForce = 3; c.AutoCollectTime = 3; });

            // UI is built here, ahead of the tutorial, because the tutorial reads mTabButtons
            // right after.
            var ui = UI(abilities);
            var tutorial = New<TutorialManager>("TutorialManager", null, t =>
            {
                t.ActiveButtonList = mTabButtons.Select(b => b.gameObject).ToArray();
                t.Sequences = Tutorials();
            });
            var specialEvent = New<SpecialEventManager>("SpecialEventManager", null, s => s.Prize = EventPrizes());

            New<DevelopModeScripts>("DevelopMode", null, d =>
            {
                d.CoinMultiply = 1000;
                Add<Animator>(d.gameObject);
                d.DevelopModePanel = Obj("Panel", d.gameObject);
                d.FpsText = New<Text>("Fps", d.DevelopModePanel);
                d.StageGoldText = New<Text>("StageGold", d.DevelopModePanel);
                d.REsolutionText = New<Text>("Resolution", d.DevelopModePanel);
            });
            // Every test component is added to the same TestManager object.
            var tests = Obj("TestManager");
            Add<TestManager>(tests);
            Add<Tests.TestArashAttackAndUpgrade>(tests);
            Add<Tests.TestKamandaranAbility>(tests);
            Add<Tests.TestMeleeHeroes>(tests);
            Add<Tests.TestRangeHeroes>(tests);
            Add<Tests.TestPerks>(tests);
            Add<Tests.TestPrestige>(tests);
            Add<Tests.TestTemplate>(tests);
            New<LogListener>("LogListener");

            // Script execution order (a project setting): GameManager.Start runs after every other
            // Start it needs, so it is added after their objects. Only the objects whose Awake looks
            // GameManager up (StageData, FairyRewards, EventManager) and the fairy come after it.
            var gmObject = Obj("GameManager");
            // Heroes was built with HeroTable's length, so hero i is paired with row i; for
            // example, Kaveh's component gets Kaveh's data.
            Add<HeroData>(gmObject, h => h.Heroes = Many(heroes.Length, i => HeroInfo(i, heroes[i])));
            var gm = Add<GameManager>(gmObject, g =>
            {
                g.SaveDataQuota = 3;
                g.ArashUpgradeBasePrice = 5;
                g.CameraSahake = shake;
                g.DoorAnimator = Add<Animator>(door);
                g.MainCamera = camera;
            });

            // The three backgrounds start inactive and are passed, in order, to StageData as
            // BackGroundsInOrder.
            var backgrounds = Many(3, i => Add<BackGround>(Obj("Background" + i, null, false), b => b.BackImage = Art("Background" + i)).gameObject);
            New<StageData>("StageData", null, s =>
            {
                // Enemy speeds are 4 for GoldenCart and Ghoul and 3 for Div and Zahhak. Only
                // Zahhak, the single big boss, has multiplier 2.
                s.GoldenCart = EnemyPrefab("GoldenCart", 4f, 1f);
                s.DefaultUnlockedEnemies = new[] { EnemyPrefab("Div", 3f, 1f), EnemyPrefab("Ghoul", 4f, 1f) };
                s.BigBossOrder = new[] { EnemyPrefab("Zahhak", 3f, 2f) };
                s.BackGroundsInOrder = backgrounds;
            });
            // The fairy rewards take the first five abilities by index; RadAsa, at index 5, is not
            // among them.
            var fairyRewards = New<FairyRewards>("FairyRewards", null, f =>
            {
                f.Kamandaran = abilities[0];
                f.NooreIzadi = abilities[1];
                f.TireGeran = abilities[2];
                f.GhoreshGhoolAsa = abilities[3];
                f.Ganjegharoon = abilities[4];
                f.AbilityDuration = 30;
            });
            var fairy = Obj("Fairy");
            // The fairy's model starts inactive at (15, 6, 0), three times normal size. The
            // collect collider goes on the model rather than on the Fairy object.
            var fairyModel = Obj("FairyObject", fairy, false);
            fairyModel.transform.position = new Vector3(15, 6, 0);
            fairyModel.transform.localScale = new Vector3(3, 3, 3);
            Add<Animator>(fairyModel);
            Add<Fairy>(fairy, f =>
            {
                f.FairyObject = fairyModel;
                f.FairyNormalTime = 60;
                f.InSceneTime = 10;
                f.CollectColider = Add<Collider>(fairyModel);
                f.FairyReward = fairyRewards;
            });

            var events = New<EventManager>("EventManager", null, e =>
            {
                e.EventIcons = Many(3, i => Art("EventIcon" + i));
                e.PrizeIcons = Many(3, i => Art("PrizeIcon" + i));
                e.RightBarEvent = Obj("RightBarEvent", e.gameObject);
                e.RightBarIconRtlText = New<Text>("Status", e.RightBarEvent);
                e.RightBarIconNormalText = New<Text>("Countdown", e.RightBarEvent);
                // The first color has the same components as Unity's Color.yellow, followed by
                // white and red.
                e.Colors = new[] { new Color(1, 0.92f, 0.016f, 1), Color.white, Color.red };
                e.Particles = Many(3, i => New<ParticleSystem>("Particle" + i, e.gameObject, null, false));
                e.EventPrizePrefab = Prefab<UIEventPrize>("EventPrize", p => Add<Button>(p.gameObject)).gameObject;
                e.RegistrationForm = Window<UIEventRegistrationForm>("EventRegistrationForm", f => f.RemainingTime = New<Text>("Time", Obj("Countdown", f.gameObject)));
                e.InProgressForm = Window<UIEventInProgressForm>("EventInProgressForm", f =>
                {
                    f.EventScoreDetailsPrefab = Prefab<UIEventScoreDetails>("EventScoreDetails").gameObject;
                    New<UIEventGiftHall>("GiftHall", f.gameObject, h => h.Rows = Many(3, i => New<GridLayoutGroup>("Row" + i, h.gameObject)));
                });
                e.FinishedForm = Window<UIEventFinishedForm>("EventFinishedForm");
                e.PrizeDetailWindow = Window<UIEventPrizeDetails>("EventPrizeDetails");
            });
            // The condition table is a window of its own, not a field of EventManager, and builds
            // its own EventScoreDetails prefab.
            Window<UIEventConditionTable>("EventConditionTable", t => t.EventScoreDetailsPrefab = Prefab<UIEventScoreDetails>("EventScoreDetails").gameObject);

            // Every IDataClient, named as its save key; Startup runs in this order.
            var nodes = new Component[] { statistics, achievements, player, avatars, artifacts, cosmetics, perks, social }
                .Concat(abilities).Concat(heroes)
                .Concat(new Component[] { arash, fairyRewards, gifts, events, specialEvent, tutorial, gm, ui });
            // There are twenty-six clients in all: eight managers, the six abilities, the four
            // heroes, then eight more ending with GameManager and the UI. Each entry passes only
            // the component's GameObject.
            New<DataStore>("DataStore", null, d => d.Nodes = nodes.Select(n => new DataClientInfo { GameObject = n.gameObject }).ToArray());
        }

        /// <summary>
        /// Builds a controller with a single state keyed by the trigger name. Its end event stays
        /// null unless one is given.
        /// </summary>
        static RuntimeAnimatorController Controller(string trigger, string tag, float length, string endEvent = null)
        {
            var controller = new RuntimeAnimatorController();
            controller.TriggerStates[trigger] = new AnimatorStateInfo(trigger, tag, length, endEvent);
            return controller;
        }

        /// <summary>
        /// An enemy: its limbs are the places arrows land on, in TargetLimb order.
        /// </summary>
        static GameObject EnemyPrefab(string name, float speed, float multiplier)
        {
            var go = EngineLoop.NewPrefab(name);
            // Creates one child per TargetLimb value below Max, each named after its limb, so
            // index i matches TargetLimb i.
            var limbs = Many((int)TargetLimb.Max, i => Obj(((TargetLimb)i).ToString(), go).transform);
            // Limbs step down half a unit each from y = 2, giving 2, 1.5, 1 and so on.
            for (int i = 0; i < limbs.Length; i++)
                limbs[i].localPosition = new Vector3(0, 2 - 0.5f * i, 0);
            var healthBars = Obj("AllHealthBar", go);
            var bar = Obj("HealthBar", healthBars);
            Add<AudioSource>(go);
            Add<Enemy>(go, e =>
            {
                e.Anim = Add<Animator>(go);
                e.Nav = Add<NavMeshAgent>(go);
                e.NormalSize = Vector3.one;
                e.NormalSpeed = speed;
                e.MovementType = Movement.Grounded;
                e.Multiplier = multiplier;
                e.BodyParts = limbs;
                e.AllHealthBar = healthBars;
                e.HealthBar = bar;
                e.HealthBarNum = Add<TextMesh>(bar);
                // As a boss the enemy is twice normal size and moves at half speed; for example,
                // Zahhak drops to 1.5.
                e.BossProperties = new BossProperty { BossScale = new Vector3(2, 2, 2), Speed = speed / 2 };
            });
            return go;
        }
    }
}
