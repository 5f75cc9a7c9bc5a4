/*
 * Holds an amount of one currency type. Coins are a double, while gems, relics, potions and
 * tournament points are an int kept encrypted with SecureInt through NotCoinAmount. Each typed
 * property throws if it is read or written on a different type, and the constructors enforce the
 * split between coin and non-coin types. Add and Take change the instance in place and return it
 * for chaining, so Clone is needed to keep an unchanged copy.
 */
using System;
using UnityEngine;

public class Currency
{
    private CurrencyType mType;
    private double mCoinAmount;
    private int mNotCoinAmount;

    /// <summary>
    /// Only reached through None. The resulting value has type None and IsValid false.
    /// </summary>
    private Currency()
    {
        mType = CurrencyType.None;
    }

    public Currency(CurrencyType type, double amount)
    {
        // Overloads are picked by argument type. new Currency(CurrencyType.Coin, 5) with an int
        // literal binds the int constructor and throws there, so coins need a double such as 5.0.
        if (type != CurrencyType.Coin)
        {
            throw new InvalidOperationException("[Currency] Coin constructor is called for type: " + type);
        }
        mType = CurrencyType.Coin;
        mCoinAmount = amount;
    }

    public Currency(CurrencyType type, int amount)
    {
        if (type == CurrencyType.Coin)
        {
            throw new InvalidOperationException("[Currency] Not-coin constructor is called for coin");
        }
        mType = type;
        // Goes through the NotCoinAmount setter, so the amount is stored encrypted from the start.
        NotCoinAmount = amount;
    }

    public CurrencyType Type
    {
        get
        {
            return mType;
        }
    }

    /// <summary>
    /// The stored field holds the encrypted form. Each get decrypts and each set encrypts, so +=
    /// does both.
    /// </summary>
    private int NotCoinAmount
    {
        get
        {
            return SecureInt.Decrypt(mNotCoinAmount);
        }
        set
        {
            mNotCoinAmount = SecureInt.Encrypt(value);
        }
    }

    public double Coins
    {
        get
        {
            CheckType(CurrencyType.Coin);
            return mCoinAmount;
        }
        set
        {
            CheckType(CurrencyType.Coin);
            mCoinAmount = value;
        }
    }

    public int Gems
    {
        get
        {
            CheckType(CurrencyType.Gem);
            return NotCoinAmount;
        }
        set
        {
            CheckType(CurrencyType.Gem);
            NotCoinAmount = value;
        }
    }

    public int Relics
    {
        get
        {
            CheckType(CurrencyType.Relic);
            return NotCoinAmount;
        }
        set
        {
            CheckType(CurrencyType.Relic);
            NotCoinAmount = value;
        }
    }

    public int Potions
    {
        get
        {
            CheckType(CurrencyType.Potion);
            return NotCoinAmount;
        }
        set
        {
            CheckType(CurrencyType.Potion);
            NotCoinAmount = value;
        }
    }

    public int TournamentPoint
    {
        get
        {
            CheckType(CurrencyType.TournamentPoint);
            return NotCoinAmount;
        }
        set
        {
            CheckType(CurrencyType.TournamentPoint);
            NotCoinAmount = value;
        }
    }

    private void CheckType(CurrencyType type)
    {
        if (type != mType)
        {
            throw new InvalidOperationException("[Currency] Type to access is not the same as type in the currency: " + type + "->" + mType);
        }
    }

    public static Currency CoinSack(double coins)
    {
        return new Currency(CurrencyType.Coin, coins);
    }

    public static Currency RelicSack(int relic)
    {
        return new Currency(CurrencyType.Relic, relic);
    }

    public static Currency GemSack(int gem)
    {
        return new Currency(CurrencyType.Gem, gem);
    }

    public static Currency PotionSack(int potion)
    {
        return new Currency(CurrencyType.Potion, potion);
    }

    public static Currency TournamentPointSack(int tPoint)
    {
        return new Currency(CurrencyType.TournamentPoint, tPoint);
    }

    /// <summary>
    /// Zero or negative amounts are not valid.
    /// </summary>
    public bool IsValid
    {
        get
        {
            if (mType == CurrencyType.None)
            {
                return false;
            }
            if (mType == CurrencyType.Coin)
            {
                return mCoinAmount > 0;
            }
            return NotCoinAmount > 0;
        }
    }

    public bool Covers(Currency other)
    {
        // Different types return false instead of throwing.
        if (mType != other.mType)
        {
            return false;
        }
        if (mType == CurrencyType.Coin)
        {
            return mCoinAmount >= other.mCoinAmount;
        }
        return NotCoinAmount >= other.NotCoinAmount;
    }

    /// <summary>
    /// There is no type check here. The amount is compared with whichever field the current type
    /// uses.
    /// </summary>
    public bool Covers(double otherAmount)
    {
        if (mType == CurrencyType.Coin)
        {
            return mCoinAmount >= otherAmount;
        }
        return NotCoinAmount >= otherAmount;
    }

    public Currency Add(int value)
    {
        // Touches only the int amount, with no type check.
        NotCoinAmount += value;
        return this;
    }

    public Currency Add(Currency value)
    {
        if (mType != value.mType)
        {
            // Adding a different type throws rather than converting.
            throw new InvalidOperationException("[Currency] Amount to add is not of self type: " + value.mType + "->" + mType);
        }
        if (mType == CurrencyType.Coin)
        {
            mCoinAmount += value.mCoinAmount;
        }
        else
        {
            NotCoinAmount += value.NotCoinAmount;
        }
        return this;
    }

    /// <summary>
    /// There is no lower bound, so taking 7 gems from 5 leaves -2. Sufficiency is checked with
    /// Covers.
    /// </summary>
    public Currency Take(Currency other)
    {
        if (mType != other.mType)
        {
            throw new InvalidOperationException("[Currency] Can not take a another type of currency from this one: " + mType + "->" + other.mType);
        }
        if (mType == CurrencyType.Coin)
        {
            mCoinAmount -= other.mCoinAmount;
        }
        else
        {
            NotCoinAmount -= other.NotCoinAmount;
        }
        return this;
    }

    public static Currency None
    {
        get
        {
            // Returns a fresh instance each time, so callers can change it without affecting
            // others.
            return new Currency();
        }
    }

    public Currency Clone()
    {
        // A None currency goes to the int constructor, which accepts it, so cloning None gives
        // None.
        if (mType == CurrencyType.Coin)
        {
            return new Currency(mType, mCoinAmount);
        }
        else
        {
            return new Currency(mType, NotCoinAmount);
        }
    }

    private string Join(string lhs, string rhs)
    {
        return lhs.Length > 0 ? lhs + ", " + rhs : rhs;
    }

    public override string ToString()
    {
        // Coins are formatted through Number.ToString. None has no case and throws.
        switch (mType)
        {
            case CurrencyType.Coin:
                return Number.ToString(mCoinAmount) + " سکه";
            case CurrencyType.Gem:
                return NotCoinAmount.ToString() + " الماس";
            case CurrencyType.Relic:
                return NotCoinAmount.ToString() + " میراث";
            case CurrencyType.Potion:
                return NotCoinAmount.ToString() + " معجون رستگاری";
            case CurrencyType.TournamentPoint:
                return NotCoinAmount.ToString() + " امتیاز مسابقه";
            default:
                throw new NotImplementedException("[Currency] Conversion to string is not supported for " + mType);
        }
    }

}
