/*
 * Holds the fixed game data that SceneBuilder hands to the managers. It has tables of tuples for
 * heroes, skills, abilities, perks, avatars and daily gifts, plus small builder methods that turn
 * rows into the game's data objects. MainGame reads these tables and calls these builders while it
 * assembles the scene, so a row's position often matters: hero rows pair with hero components by
 * index, abilities are later picked by index, and avatar IDs are their table indices. Art is
 * requested by names built from row keys, so renaming a key also changes the image it asks for.
 */
using System.Linq;
using InputData;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The game data a scene file would hold, in its plainest working form.
    /// </summary>
    public static partial class SceneBuilder
    {
        // Name, Persian name, attack kind, base cost. Heroes[0] is Kaveh and Heroes[1] is Saam, as
        // the in-game test cases say.
        static readonly (string En, string Fa, AttackType Type, double Cost)[] HeroTable =
        {
            ("Kaveh", "کاوه", AttackType.Melee, 50),
            ("Saam", "سام", AttackType.Range, 175),
            ("GordAfarin", "گردآفرید", AttackType.Melee, 675),
            ("Zal", "زال", AttackType.Range, 2850),
        };

        // The skills every hero buys at levels 10, 25, 50 and 100.
        static readonly (BonusCategory Category, float Amount)[] HeroSkills =
        {
            (BonusCategory.HeroDPS, 50), (BonusCategory.AllDamage, 10), (BonusCategory.CriticalChance, 2), (BonusCategory.HeroDPS, 100),
        };

        /// <summary>
        /// Pairs row i of HeroTable with a hero component. The index must be below HeroTable's four
        /// rows, or the lookup throws. Every hero gets the same abilities from HeroSkills, each
        /// with art named after its bonus category, and a one-second attack interval. Only the
        /// names, attack kind, cost and art differ by row.
        /// </summary>
        static HeroInfo HeroInfo(int i, Hero hero)
        {
            var row = HeroTable[i];
            return new HeroInfo
            {
                NameEn = row.En, NameFa = row.Fa, Type = row.Type, Hero = hero, BaseCost = row.Cost,
                HeroImage = Art(row.En), Description = "قهرمان " + row.Fa, AttackInterval = 1f,
                Abilities = HeroSkills.Select(s => new HeroAbilityData { AbilityImage = Art(s.Category.ToString()), Bonus = new BonusStat { Category = s.Category, Amount = s.Amount } }).ToArray()
            };
        }

        // Arash's abilities: the save key, the name shown, the Arash level that unlocks it.
        static readonly (System.Type Type, string Key, string Name, int Level)[] AbilityTable =
        {
            (typeof(Kamandaran), "Kamandaran", "کمانداران", 5),
            (GameType("NooreIzadi"), "NooreIzadi", "نور ایزدی", 10),
            (typeof(TireGeran), "TireGeran", "تیر گران", 20),
            (typeof(GhoreshGhoolAsa), "GhoreshGhoolAsa", "غرش غول آسا", 40),
            (GameType("GanjeGharoon"), "GanjeGharoon", "گنج قارون", 80),
            (typeof(RadAsa), "RadAsa", "رعد آسا", 120),
        };

        // A class of the game's that is not public.
        static System.Type GameType(string name)
        {
            // Assembly.GetType expects a full type name and returns null when nothing matches.
            // These bare names therefore resolve only while those classes sit outside any
            // namespace. A null becomes the Type of that AbilityTable row.
            return typeof(Ability).Assembly.GetType(name);
        }

        // In PerkType order, which DailyGiftManager uses to index PerkManager.Perks.
        static readonly (System.Type Type, string Name, int Price, float Duration)[] PerkTable =
        {
            (typeof(MoneyRainPerk), "گنج نادر", 30, 0),
            (typeof(TwoMinTouchigPerk), "قدرت نگه داشتن", 50, 120),
            (typeof(HeroDefencePerk), "قهرمانان نمی میرند", 60, 86400),
            (typeof(DoomPerk), "قتل عام", 40, 0),
            (typeof(BigMoneyRainPerk), "گنج نادر بزرگ", 150, 0),
        };

        static AchievmentData[] Achievements()
        {
            // Casts each index from 0 to n-1 to AchievementType. This relies on the enum's values
            // running from zero without gaps; a skipped value would give an undefined type and
            // leave a defined one out.
            return Enumerable.Range(0, System.Enum.GetValues(typeof(AchievementType)).Length).Select(i =>
            {
                var type = (AchievementType)i;
                // The starting threshold is 1 for artifact and prestige counts, 1000 for coins
                // collected and total hero DPS, and 10 for every other type.
                double first = type == AchievementType.ArtifactCount || type == AchievementType.PrestigeCount ? 1 : type == AchievementType.CoinCollect || type == AchievementType.TotalHeroDPSCount ? 1000 : 10;
                // Threshold k is first times a base to the power k, where the base is 3 for
                // artifact and prestige counts and 10 otherwise. With k counting from 0,
                // PrestigeCount runs 1, 3, 9, 27, 81 and CoinCollect runs 1000, 10000, 100000 and
                // on, each converted to Number.
                return new AchievmentData { Type = type, AchievementConditions = Many(5, k => (Number)(first * System.Math.Pow(type == AchievementType.ArtifactCount || type == AchievementType.PrestigeCount ? 3 : 10, k))) };
            }).ToArray();
        }

        /// <summary>
        /// Every artifact shares level cap 10, a 20 all-damage base that grows by 10 per upgrade,
        /// and the same price coefficient and power. Only the names, rarity, icon and unique bonus
        /// vary, and the description repeats the fa name.
        /// </summary>
        static Artifact Artifact(string en, string fa, ArtifactType type, BonusCategory unique, float amount)
        {
            return new Artifact
            {
                NameEn = en, NameFa = fa, Type = type, Maxlevel = 10, Description = fa, Icone = Art(en),
                AllDamageBasePerecnt = 20, AllDamageUpgradePerecnt = 10, PriceCoefficient = 1, PricePower = 1.5f,
                UniqueStat = new BonusStat { Category = unique, Amount = amount }
            };
        }

        /// <summary>
        /// There are eight artifacts: four Common, one AvailableRare, two PurchesedRare and one
        /// Epic. The English name doubles as the icon's art key.
        /// </summary>
        static Artifact[] Artifacts()
        {
            return new[]
            {
                Artifact("Bow", "کمان کهن", ArtifactType.Common, BonusCategory.ArtifactTapDamage, 10),
                Artifact("Helmet", "کلاهخود", ArtifactType.Common, BonusCategory.ArtifactHeroDamage, 10),
                Artifact("Chest", "صندوقچه", ArtifactType.Common, BonusCategory.ArtifactOfflineGold, 20),
                Artifact("Hourglass", "ساعت شنی", ArtifactType.Common, BonusCategory.ArtifactBossTime, 10),
                Artifact("Ring", "انگشتر", ArtifactType.AvailableRare, BonusCategory.ArtifactCriticalChance, 5),
                Artifact("Crown", "تاج", ArtifactType.PurchesedRare, BonusCategory.ArtifactStageGold, 20),
                Artifact("Shield", "سپر", ArtifactType.PurchesedRare, BonusCategory.ArtifactBossGold, 20),
                Artifact("Grail", "جام جم", ArtifactType.Epic, BonusCategory.ArtifactWaveReduction, 10),
            };
        }

        // Per cosmetic kind: the free one worn at first, one unlocked at stage 10 (the hat: at one
        // prestige), one bought with gems (the halo: with tournament points).
        static Cosmetic[] Cosmetics(CosmeticType type, GameObject arash)
        {
            bool hat = type == CosmeticType.Kolah, halo = type == CosmeticType.HaleNoor;
            // Each kind gets three cosmetics in this order. Index 0 has no condition and its
            // object is created active. Index 1 needs stage 10, or one prestige for the hat, and
            // gives 5. Index 2 costs 100 gems, or 100 tournament reward for the halo, and gives
            // 10. Objects 1 and 2 are created inactive under the given body and named kind plus
            // index, such as Kolah1.
            return new[]
            {
                new Cosmetic { ConditionType = ConditionType.None, CosmeticOject = Obj(type + "0", arash), CosmeticImage = Art(type + "0") },
                new Cosmetic { ConditionType = hat ? ConditionType.PrestigeCount : ConditionType.StageLevel, CosmeticPrice = hat ? 1 : 10, Percent = 5, CosmeticOject = Obj(type + "1", arash, false), CosmeticImage = Art(type + "1") },
                new Cosmetic { ConditionType = halo ? ConditionType.TornomentReward : ConditionType.Gem, CosmeticPrice = 100, Percent = 10, CosmeticOject = Obj(type + "2", arash, false), CosmeticImage = Art(type + "2") },
            };
        }

        /// <summary>
        /// MainGame uses each entry's index as the avatar's ID, so reordering changes which
        /// condition an ID needs. The first two entries are Default and the next two are Gift.
        /// </summary>
        static readonly AvatarClaimConditionsType[] AvatarTable =
        {
            AvatarClaimConditionsType.Default, AvatarClaimConditionsType.Default, AvatarClaimConditionsType.Gift, AvatarClaimConditionsType.Gift,
            AvatarClaimConditionsType.FourPrestige, AvatarClaimConditionsType.StageReach150, AvatarClaimConditionsType.GoldMedal,
            AvatarClaimConditionsType.SilverMedal, AvatarClaimConditionsType.BronzeMedal, AvatarClaimConditionsType.FiveNormalArtifact,
            AvatarClaimConditionsType.EpicArtifact, AvatarClaimConditionsType.PurchedRareOrEpicBuy,
        };

        // Fifteen days: the gift of day i.
        static readonly (RewardType Type, int Count)[] GiftTable =
        {
            (RewardType.SuperGold, 2), (RewardType.SuperGem, 5), (RewardType.NaderTreasurePerk, 1), (RewardType.Relic, 5),
            (RewardType.PowerOfHoldingPerk, 1), (RewardType.SuperGem, 10), (RewardType.PrestigePotion, 1), (RewardType.SuperGold, 5),
            (RewardType.KillThemAllPerk, 1), (RewardType.SuperGem, 15), (RewardType.HeroesNeverDiePerk, 1), (RewardType.Relic, 10),
            (RewardType.BigNaderTreasurePerk, 1), (RewardType.PlayerAvavtar, 1), (RewardType.SuperGem, 30),
        };

        static Offer[] Offers()
        {
            // Each of the two offers sells at half its RealPrize and bundles gems with two perk
            // rewards.
            return new[]
            {
                new Offer { IAPTitle = "Off_3500", OfferPrize = 3500, RealPrize = 7000, GemPrize = 300, GemImage = Art("Gems"), EvenScoreType = EventScoreForActvity.Off_3500,
                    PerkRewards = new[] { new PerkReward { Perk = Perks.Doom, Count = 2 }, new PerkReward { Perk = Perks.MoneyRain, Count = 1 } } },
                new Offer { IAPTitle = "Off_7500", OfferPrize = 7500, RealPrize = 15000, GemPrize = 800, GemImage = Art("Gems"), EvenScoreType = EventScoreForActvity.Off_7500,
                    PerkRewards = new[] { new PerkReward { Perk = Perks.HeroDefence, Count = 1 }, new PerkReward { Perk = Perks.BigMoneyRain, Count = 1 } } },
            };
        }

        // Index 1 is Telegram (SocialNetworkType.Telegram, UITelegramWindow).
        static SocialContent[] SocialNetworks()
        {
            // The order of entries matters, so a new network goes after the existing ones to keep
            // index 1 where it is. Each entry pays a GemReward of 10.
            return new[]
            {
                new SocialContent { Title = "اینستاگرام", Url = "https://instagram.com/", GemReward = 10, ButtonText = "دنبال کنید", Icone = Art("Instagram") },
                new SocialContent { Title = "تلگرام", Url = "https://t.me/", GemReward = 10, ButtonText = "عضو شوید", Icone = Art("Telegram") },
            };
        }

        // The store's gem packs: the title is the market's item id.
        static IAPContent[] GemPacks()
        {
            // Only the two larger packs add an ExtraPrecent, 15 and 25, and only the largest is
            // Shiney and carries an AavatarGift.
            return new[]
            {
                new IAPContent { Title = "Ruby_700", GemAmount = 700, Cost = 5000, EvenScoreType = EventScoreForActvity.Ruby_700, Icone = Art("Ruby") },
                new IAPContent { Title = "Ruby_2400", GemAmount = 2400, Cost = 15000, ExtraPrecent = 15, EvenScoreType = EventScoreForActvity.Ruby_2400, Icone = Art("Ruby") },
                new IAPContent { Title = "Ruby_7000", GemAmount = 7000, Cost = 40000, ExtraPrecent = 25, Shiney = true, AavatarGift = 1, EvenScoreType = EventScoreForActvity.Ruby_7000, Icone = Art("Ruby") },
            };
        }

        // The special event's prizes by rank: 1, 2, 3, 4, 5, 6-10, 11-100, 101-500, 501-1000.
        static EventpPrize[] EventPrizes()
        {
            // Ranks 3 through 10 all share TopTenPrize and ranks 11 onward share NormalPrize. The
            // type alone therefore does not separate third place from tenth; the gem and potion
            // counts do.
            var rows = new (string Rank, PrizeType Type, int Gem, int Potion)[]
            {
                ("1", PrizeType.FirstPrize, 500, 5), ("2", PrizeType.SecondPrize, 300, 3), ("3", PrizeType.TopTenPrize, 200, 2),
                ("4", PrizeType.TopTenPrize, 150, 2), ("5", PrizeType.TopTenPrize, 120, 1), ("6-10", PrizeType.TopTenPrize, 100, 1),
                ("11-100", PrizeType.NormalPrize, 50, 1), ("101-500", PrizeType.NormalPrize, 20, 0), ("501-1000", PrizeType.NormalPrize, 10, 0),
            };
            // Each prize's image key is Prize plus its rank text, such as Prize6-10 or
            // Prize501-1000.
            return rows.Select(r => new EventpPrize { Rank = r.Rank, Type = r.Type, Gem = r.Gem, PrestigPotion = r.Potion, Image = Art("Prize" + r.Rank) }).ToArray();
        }

        // The tournament rewards by TournomentData.GetPrizeIndex.
        static TournomentRank[] RankRewards()
        {
            // Gems fall by tier, from 300 for first place to 10 for places 161-200.
            var gems = new[] { 300, 200, 150, 120, 100, 80, 60, 40, 30, 20, 10 };
            // The titles array must be as long as gems, because the count passed to Many is
            // gems.Length and a shorter titles array would throw.
            var titles = new[] { "1", "2", "3", "4", "5", "6-10", "11-20", "21-50", "51-100", "101-160", "161-200" };
            // TounomentReward uses integer division by ten, so 300 gives 30, 120 gives 12 and 10
            // gives 1. Only the top three tiers get prestige potions: 3, 2 and 1.
            return Many(gems.Length, i => new TournomentRank { TitleName = titles[i], GemReward = gems[i], TounomentReward = gems[i] / 10, PerestigePotion = i < 3 ? 3 - i : 0 });
        }
    }
}
