/*
 * Bundle of reward amounts (currencies, perk charges, an event score and a rare-artifact flag),
 * built either from a JSON reply or from explicit values. Claim hands each non-zero amount to the
 * player, the perk list or the event manager, and shows a reward popup for most of them. Perks are
 * charged by position in PerkManager.Perks using PerkType values, so that array's order must line
 * up with PerkType.
 */
using UnityEngine;

public class RewardGift
{
    private int mGems;
    private int mRelic;
    private int mPrestigPotion;
    private Currency mCoins;
    private int mPowerOfHoldingPerk;
    private int mBigMoneyRainPerk;
    private int mRareArtifact;
    private int mMakeItRainPerk;
    private int mHeroShieldPerk;
    private int mEventScore;
    private int mInstantKillPerk;

    public int Gems { get { return mGems; } }
    public int Relic { get { return mRelic; } }
    public int PrestigPotion { get { return mPrestigPotion; } }
    public Currency Coins { get { return mCoins; } }
    public int PowerOfHoldingPerk { get { return mPowerOfHoldingPerk; } }
    public int BigMoneyRainPerk { get { return mBigMoneyRainPerk; } }
    public int RareArtifact { get { return mRareArtifact; } }
    public int MakeItRainPerk { get { return mMakeItRainPerk; } }
    public int HeroShieldPerk { get { return mHeroShieldPerk; } }
    public int EventScore { get { return mEventScore; } }
    public int InstantKillPerk { get { return mInstantKillPerk; } }

    public RewardGift(string content)
    {
        // Every key read here must be present and hold an int, or the cast throws; a JSON reply
        // carries no coins, so the coin sack is set to zero.
        var dicReward = JSON.ToDictionary(content);
        mGems = (int)dicReward["gems"];
        mRelic = (int)dicReward["relics"];
        mPrestigPotion = (int)dicReward["prestige_potions"];
        mPowerOfHoldingPerk = (int)dicReward["perk_two_min_touch"];
        mMakeItRainPerk = (int)dicReward["perk_money_rain"];
        mHeroShieldPerk = (int)dicReward["perk_hero_defence"];
        mInstantKillPerk = (int)dicReward["perk_doom"];
        mCoins = Currency.CoinSack(0);
        mBigMoneyRainPerk = (int)dicReward["perk_ganj_nader_bozorg"];
        // Any count of one or more becomes 1, because Claim picks a single rare or epic artifact
        // per gift.
        mRareArtifact = (int)dicReward["rare_artifacts"] >= 1 ? 1 : 0;
        mEventScore = (int)dicReward["event_score"];
    }

    /// <summary>
    /// The parameter order differs from the field order: makeItRain comes before powerOfHolding.
    /// </summary>
    public RewardGift(int gem, int relic, int prestigPotion, Currency coin, int makeItRain, int powerOfHolding, int heroDefence, int instantKill, int bigMoneyRain, int rareArtifact, int eventScore)
    {
        mGems = gem;
        mRelic = relic;
        mPrestigPotion = prestigPotion;
        mCoins = coin;
        mPowerOfHoldingPerk = powerOfHolding;
        mMakeItRainPerk = makeItRain;
        mHeroShieldPerk = heroDefence;
        mInstantKillPerk = instantKill;
        mRareArtifact = rareArtifact;
        mBigMoneyRainPerk = bigMoneyRain;
        mEventScore = eventScore;
    }

    public void Claim(Transform transform)
    {
        // Coins are picked up instantly at the given transform; a null or invalid sack is skipped.
        if (Coins != null && Coins.IsValid)
            Player.AddCoin(Coins, transform, true);

        // Only coins and gems use the transform as a drop position; relics go through AddRelic
        // without it.
        if (Gems != 0)
        {
            Player.AddGem(Currency.GemSack(Gems), transform);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.SuperGem, Gems,null);
        }
        if (Relic != 0)
        {
            Player.AddRelic(Currency.RelicSack(Relic));
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.Relic, Relic,null);
        }

        if (PrestigPotion != 0)
        {
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.PrestigePotion, PrestigPotion,null);
            Player.AddPotion(Currency.PotionSack(PrestigPotion));
        }

        // Charge without purchased=true raises PerkManager.OnCharged and leaves the purchase count
        // unchanged.
        if (MakeItRainPerk != 0)
        {
            PerkManager.Perks[(int)PerkType.DoubleTreasureSmall].Charge(MakeItRainPerk);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.NaderTreasurePerk, MakeItRainPerk, null);
        }

        if (PowerOfHoldingPerk != 0)
        {
            PerkManager.Perks[(int)PerkType.PowerOfHolding].Charge(PowerOfHoldingPerk);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.PowerOfHoldingPerk, PowerOfHoldingPerk, null);
        }

        if (HeroShieldPerk != 0)
        {
            PerkManager.Perks[(int)PerkType.HeroInmunity].Charge(HeroShieldPerk);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.HeroesNeverDiePerk, HeroShieldPerk, null);
        }

        if (InstantKillPerk != 0)
        {
            PerkManager.Perks[(int)PerkType.SkipStages].Charge(InstantKillPerk);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.KillThemAllPerk, InstantKillPerk,null);
        }

        if (BigMoneyRainPerk != 0)
        {
            PerkManager.Perks[(int)PerkType.DoubleTreasureLarge].Charge(BigMoneyRainPerk);
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.BigNaderTreasurePerk, BigMoneyRainPerk, null);
        }

        // The score is given only while the player is registered for the event; otherwise it is
        // not added.
        if (EventScore != 0 && Singleton<SpecialEventManager>.Instance.StateOfEvent == EventState.Registered)
        {
            Singleton<SpecialEventManager>.Instance.AddScoreEvent( EventScore) ;
            Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.EventScore, EventScore, null);
        }

        // No popup is shown for the artifact, and PickRareOrEpic runs once whatever the original
        // count was.
        if (RareArtifact != 0)
            Singleton<ArtifactManager>.Instance.PickRareOrEpic();
    }
}
