/*
 * Singleton holding the player's identity (server ID, user name, avatar) and static access to
 * currency balances. Balances live in one static array indexed by CurrencyType, so Pay and
 * AddCredit change the shared Currency objects and report each change through
 * GameManager.ProcessCreditChange. Gems and relics are added through drop animations and coins
 * through CoinPool, while potions and tournament points are credited directly. Save and load map
 * identity and balances to a flat dictionary. Startup applies the avatar and any transferred
 * player ID, and a prestige reset clears coins only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : Singleton<Player>, IDataClient, IPrestigeClient
{
    /// <summary>
    /// Lookups index this array by (int)CurrencyType, so each sack's position must match its type's
    /// enum value.
    /// </summary>
    private readonly static Currency[] mCredits = new Currency[]
    {
        Currency.None,
        Currency.CoinSack(0),
        Currency.GemSack(0),
        Currency.RelicSack(0),
        Currency.PotionSack(0),
        Currency.TournamentPointSack(0)
    };

    #region Static Properties and Functions

    public static int ID { get { return Singleton<Player>.Instance.mPlayerID; } }

    public static string DeviceID { get { return SystemInfo.deviceUniqueIdentifier; } }

    /// <summary>
    /// A player counts as registered once the ID is positive; 0 is the unregistered default set by
    /// LoadDefaults.
    /// </summary>
    public static bool Registered { get { return Singleton<Player>.Instance.mPlayerID > 0; } }

    public delegate void PlayerInformationUpdatedCallback();

    public event PlayerInformationUpdatedCallback OnPlayerInfoUpdated;

    public string UserName
    {
        get { return mUserName; }
        set
        {
            // An accepted name notifies listeners and saves at once; a rejected one keeps the old
            // name and shows a dialog.
            if (BlackListWords.IsOK(value))
            {
                mUserName = value;
                PlayerInformationUpdated();
                GameManager.DataStore.Save();
            }
            else
            {
                Dialog.Show(DialogType.Dialog, "شما از الفاظ نا مناسب استفاده کرده اید.");
            }
        }
    }

    public static bool Rated
    {
        // Kept in PlayerPrefs as 1 or 0, outside the IDataClient save data; Save writes it to disk
        // right away.
        get { return PlayerPrefs.GetInt("Rated", 0) == 1; }
        set { PlayerPrefs.SetInt("Rated", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static bool DoNotShowTelegramWindow
    {
        get { return PlayerPrefs.GetInt("DNShowTW", 0) == 1; }
        set { PlayerPrefs.SetInt("DNShowTW", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static int PromotionWindowCount
    {
        get { return PlayerPrefs.GetInt("ShowPWC", 0); }
        set { PlayerPrefs.SetInt("ShowPWC", value); PlayerPrefs.Save(); }
    }

    public static PlayerAvatar PlayerAvatar { get { return Singleton<Player>.Instance.mAvatar; }
        // The setter raises OnPlayerInfoUpdated, and Startup uses it to apply the loaded avatar.
        set { Singleton<Player>.Instance.mAvatar = value; Singleton<Player>.Instance.PlayerInformationUpdated();  }
    }

    private void PlayerInformationUpdated()
    {
        var d = OnPlayerInfoUpdated;
        if (d != null)
            d();
    }



    public static Currency TournomentPoint { get { return mCredits[(int)CurrencyType.TournamentPoint]; } }

    public static Currency Coins { get { return mCredits[(int)CurrencyType.Coin]; } }

    public static Currency Gems { get { return mCredits[(int)CurrencyType.Gem]; } }

    public static Currency Relics { get { return mCredits[(int)CurrencyType.Relic]; } }

    public static Currency Potions { get { return mCredits[(int)CurrencyType.Potion]; } }

    public static bool Pay(Currency amount)
    {
        // Covers checks the balance of the matching type; on failure nothing is taken and only the
        // type-specific alert or Fairy request happens.
        if (!mCredits[(int)amount.Type].Covers(amount))
        {
            switch (amount.Type)
            {
                case CurrencyType.Relic:
                    Singleton<GameManager>.Instance.ProcessHeaderAlert("شما به اندازه کافی میراث ندارید", Color.red);
                    break;

                case CurrencyType.Gem:
                    Singleton<GameManager>.Instance.ProcessHeaderAlert("شما به اندازه کافی الماس ندارید", Color.red);

                    Fairy.FairyRequest(RewardType.SuperGem);
                    break;

                case CurrencyType.Coin:
                    // Request Fairy if player could not afford an upgrade.
                    Fairy.FairyRequest(RewardType.SuperGold, RewardType.GanjeGharoon);
                    break;

                case CurrencyType.TournamentPoint:
                    Singleton<GameManager>.Instance.ProcessHeaderAlert("شما به اندازه کافی امتیاز ندارید", Color.red);
                    break;
                default :break;
            }
            
            return false;
        }

        // origin is captured before Take so that GameManager receives the balance from both before
        // and after the payment.
        var origin = mCredits[(int)amount.Type].Clone();
        mCredits[(int)amount.Type].Take(amount);
        Singleton<GameManager>.Instance.ProcessCreditChange(origin, mCredits[(int)amount.Type]);

        return true;
    }

    public static void AddCoin(Currency worth)
    {
        CoinPool.AddCoin(worth, null, false);
    }

    public static void RewardTournament(int tournamentPoints,int gem,int potion,int rank )
    {
        // Gems go through the drop animation while potions and points are credited at once; each
        // is skipped with an error log if its sack is not valid.
        AddGem(Currency.GemSack(gem)); AddPotion(Currency.PotionSack(potion)); AddTournamentPoint(Currency.TournamentPointSack(tournamentPoints));
        Singleton<CosmeticManager>.Instance.CheckForNewCosmetics();
        Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.PrestigePotion, potion,null);
        Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.TournomentPoint, tournamentPoints, null);
        Singleton<UIManager>.Instance.BigReward.ShowReward(RewardType.SuperGem, gem, null);
        // Ranks 1 to 3 unlock the gold, silver or bronze medal avatar; any other rank unlocks
        // none.
        if (rank == 1)
        {
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.GoldMedal);
        }
        else if (rank == 2)
        {
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.SilverMedal);
        }
        else if (rank == 3)
        {
            Singleton<AvatarManager>.Instance.UnlockAvatarWithType(AvatarClaimConditionsType.BronzeMedal);
        }
        Tournaments.FireUpdateEvent();
    }

    public static void AddCoin(Currency worth, Transform dropPosition, bool instantPickup)
    {
        CoinPool.AddCoin(worth, dropPosition, instantPickup);
    }

    /// <summary>
    /// Adds to the shared sack of the credit's type and reports the old and new balance, as Pay
    /// does.
    /// </summary>
    public static void AddCredit(Currency credit)
    {
        var origin = mCredits[(int)credit.Type].Clone();
        mCredits[(int)credit.Type].Add(credit);
        Singleton<GameManager>.Instance.ProcessCreditChange(origin, mCredits[(int)credit.Type]);
    }

    /// <summary>
    /// The amount is handed to UICurrencyDroped with the drop position instead of going through
    /// AddCredit here.
    /// </summary>
    public static void AddGem(Currency worth, Transform dropPosition = null)
    {
        if (!worth.IsValid)
            Log.e("[Player] Gem amount to add is empty!");
        else
            Singleton<UICurrencyDroped>.Instance.DropGem(dropPosition, worth);
    }

    public static void AddRelic(Currency worth, Transform dropPosition = null)
    {
        if (!worth.IsValid)
            Log.e("[Player] Relic amount to add is empty!");
        else
            Singleton<UICurrencyDroped>.Instance.DropRelic(dropPosition, worth);
    }

    public static void AddTournamentPoint(Currency worth, Transform dropPosition = null)
    {
        if (!worth.IsValid)
            Log.e("[Player] TPoint amount to add is empty!");
        else
            AddCredit(worth);
    }

    public static void AddPotion(Currency worth, Transform dropPosition = null)
    {
        if (!worth.IsValid)
            Log.e("[Player] Potion amount to add is empty!");
        else
            AddCredit(worth);
    }
    #endregion

    int mPlayerID;

    #region IDataClient Implementation

    void IDataClient.LoadDefaults()
    {
        // Only the identity fields get defaults here; the currency sacks keep whatever values they
        // already hold.
        mUserName = DefaultPlayerName;
        mAvatarId = 0;
        mPlayerID = 0;
    }

    void IDataClient.LoadData(System.Version serializationVersion, Dictionary<string, object> data)
    {
        mUserName = data["UserName"] as string;
        // AvatarID may be absent, which gives avatar 0; every other key must be present or the
        // lookup throws.
        mAvatarId = data.ContainsKey("AvatarID") ? (int)data["AvatarID"] : 0;
        // Coins are stored as a string through Number serialization, while the other currencies
        // are stored as plain ints.
        mCredits[(int)CurrencyType.Coin].Coins = Number.Deserialize(data["Coins"] as string);
        mCredits[(int)CurrencyType.Gem].Gems = (int)data["Gems"];
        mCredits[(int)CurrencyType.Relic].Relics = (int)data["Relics"];
        mCredits[(int)CurrencyType.Potion].Potions = (int)data["Potions"];
        mPlayerID = (int)data["PlayerID"];
        // The key spelling "TournomentPoint" has to match the one used in SaveData.
        mCredits[(int)CurrencyType.TournamentPoint].TournamentPoint = (int)data["TournomentPoint"];
    }

    void IDataClient.SaveData(ref Dictionary<string, object> data)
    {
        data["UserName"] = mUserName;
        // Reads the current avatar object's ID, so mAvatar must already be set (Startup sets it)
        // before saving.
        data["AvatarID"] = mAvatar.ID;
        data["Coins"] = Number.Serialize(mCredits[(int)CurrencyType.Coin].Coins);
        data["Gems"] = mCredits[(int)CurrencyType.Gem].Gems;
        data["Relics"] = mCredits[(int)CurrencyType.Relic].Relics;
        data["Potions"] = mCredits[(int)CurrencyType.Potion].Potions;
        data["TournomentPoint"] = mCredits[(int)CurrencyType.TournamentPoint].TournamentPoint;
        data["PlayerID"] = mPlayerID;
        // 0 stands for no current tournament.
        data["TournamentID"] = Tournaments.Current != null ? Tournaments.Current.ID : 0;
        data["TournamentRegistration"] = TimeStamp.ToEpochTime(Tournaments.LastRegistration);
    }

    void IDataClient.Startup()
    {
        var transferPlayerId = SharedData.Data.NewPlayerID;
        // FirstOrDefault gives null when no avatar has the saved ID.
        PlayerAvatar = Singleton<AvatarManager>.Instance.Avatars.FirstOrDefault(ava => ava.ID == mAvatarId);
        // A transferred ID from SharedData is taken only when the player has none yet; a different
        // existing ID is kept and the mismatch is logged.
        if (transferPlayerId != 0)
            if (mPlayerID == 0)
                mPlayerID = transferPlayerId;
            else
              if (transferPlayerId != mPlayerID)
                    Log.ef("[Player] Already has player ID {0}, but transfer player id is set to {1}", mPlayerID, transferPlayerId);
    }

    void IPrestigeClient.GetReady()
    {
        // Prestige clears coins only; gems, relics, potions and tournament points carry over.
        mCredits[(int)CurrencyType.Coin].Coins = 0;
    }

    #endregion

    #region Private Variables
    /// <summary>
    /// Inspector-set name that LoadDefaults assigns as the user name.
    /// </summary>
    public string DefaultPlayerName;
    #endregion

    string mUserName = string.Empty;

    PlayerAvatar mAvatar;
    int mAvatarId;
}
