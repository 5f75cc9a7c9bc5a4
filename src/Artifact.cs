/*
 * Serializable artifact definition. It holds the pricing inputs and per-level growth of an
 * all-damage bonus and a unique stat. Its level is stored through SecureInt.
 */
using System;
using UnityEngine;

[Serializable]
public class Artifact
{
    public string NameEn;
    public string NameFa;
    public Sprite Icone;
    public ArtifactType Type;

    public int Maxlevel;
    [Multiline]
    public string Description;

    [Header("All Artifact Damage")]
    public int AllDamageBasePerecnt;
    public int AllDamageUpgradePerecnt;
    public BonusStat UniqueStat;
    [Header("Price Multiplier")]
    public float PriceCoefficient;
    public float PricePower;

    /// <summary>
    /// The level is held in encrypted form, and the property encrypts on write and decrypts on
    /// read.
    /// </summary>
    int mLevel  = SecureInt.Zero;
    public int Level
    {
        set { mLevel = SecureInt.Encrypt(value); }
        get { return SecureInt.Decrypt(mLevel); }
    }

    public int TotalAllDamage()
    {
        // For example, base 10, per-upgrade 5 and level 3 give 10 + 2*5 = 20.
        return AllDamageBasePerecnt + (Level - 1) * AllDamageUpgradePerecnt;
    }

    public float TotalUniqueStat()
    {
        return UniqueStat.Amount * Level;
    }

    public override string ToString()
    {
        return NameEn;
    }
}
