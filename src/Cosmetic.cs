/*
 * Describes one cosmetic item, configured through its serialized fields, and tracks its type and
 * its locked, unlocked or equipped state at runtime. It also adds extension methods that map
 * cosmetic types and unlock conditions to display text. SetType encrypts the price field in place
 * and GetPrice decrypts it, so GetPrice gives the configured number only after SetType has run
 * once.
 */
using System;
using UnityEngine;

[Serializable]
public class Cosmetic
{
    public ConditionType ConditionType;
    public Sprite CosmeticImage;
    /// <summary>
    /// CosmeticManager reads this value through GetPrice as the unlock threshold, which is a stage
    /// level or a prestige count depending on ConditionType.
    /// </summary>
    public int CosmeticPrice;
    public float Percent;
    public UnityEngine.Object CosmeticOject;

    private CosmeticType mType;
    private CosmeticState mState;

    public Cosmetic()
    {
    }

    public CosmeticType Type
    {
        get
        {
            return mType;
        }
    }

    public CosmeticState State
    {
        get
        {
            return mState;
        }
    }

    public bool IsEquipped
    {
        get
        {
            return mState == CosmeticState.Equipped;
        }
    }

    /// <summary>
    /// True for both Unlocked and Equipped.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            return mState != CosmeticState.Locked;
        }
    }

    public string Name
    {
        get
        {
            // CosmeticManager uses this as the save key. It needs CosmeticOject to be set, unlike
            // ToString, which falls back to a fixed label.
            return CosmeticOject.name;
        }
    }

    public int GetPrice()
    {
        return SecureInt.Decrypt(CosmeticPrice);
    }

    public void Unlock()
    {
        mState = CosmeticState.Unlocked;
    }

    public void SetEquipped(bool equipped)
    {
        // Unequipping returns the item to Unlocked, so this never locks an item again.
        mState = equipped ? CosmeticState.Equipped : CosmeticState.Unlocked;
    }

    public void SetType(CosmeticType type)
    {
        mType = type;
        CosmeticPrice = SecureInt.Encrypt(CosmeticPrice);
    }

    public override string ToString()
    {
        return CosmeticOject == null ? "[Cosmetic]" : CosmeticOject.name;
    }

}

public static class CosmeticExtentions
{

    public static string GetDescription(this CosmeticType type)
    {
        switch (type)
        {
            case CosmeticType.Kaman:
                return " افزایش قدرت کلی ";
            case CosmeticType.Kolah:
                return " افزایش درامد ";
            case CosmeticType.RadeTir:
                return " افزایش قدرت آرش ";
            case CosmeticType.MochBand:
                return " افزایش قدرت ضربه سهمگین ";
            case CosmeticType.Lebas:
                return " افزایش شانس شلیک به سر ";
            case CosmeticType.HaleNoor:
                return " افزایش شانس ضربه سهمگین ";
            default:
                // Types without a case are logged and get an empty description.
                Log.e("[Cosmetic] Type does not contain a description: " + type);
                return string.Empty;
        }
    }

    public static string GetDescription(this ConditionType self)
    {
        switch (self)
        {
            case ConditionType.PrestigeCount:
                return " رستگاری ";
            case ConditionType.StageLevel:
                return " مرحله ";
            case ConditionType.TornomentReward:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

}
