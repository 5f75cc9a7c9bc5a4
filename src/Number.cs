/*
 * Holds large numbers as a float mantissa plus an exponent that is a multiple of three, for
 * compact display with a unit suffix. The constructor normalises any double into that form, and
 * implicit conversions go to and from double. ToString picks the NumberPostFix whose integer value
 * equals the exponent. Serialize and Deserialize write and read the pair as "mantissa,exponent".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Number
{
    public float SerializedRealPart = 0;
    public int SerializedOrderPart = 0;

    static double[] PowersOfTenNegative;
    static double[] PowersOfTenPositive;

    /// <summary>
    /// Suffix lookup by exponent. The static constructor fills it from NumberPostFix, along with
    /// tables of 10^0 to 10^307 that are used instead of Math.Pow.
    /// </summary>
    static Dictionary<int, NumberPostFix> mSuffixes = new Dictionary<int, NumberPostFix>();

    static Number()
    {
        foreach (var unit in Enums.ValuesOf<NumberPostFix>())
            mSuffixes[(int)unit] = unit;
        PowersOfTenNegative = new double[308];
        PowersOfTenPositive = new double[308];
        for (int i = 0; i < 308; i++)
        {
            PowersOfTenPositive[i] = Math.Pow(10, i);
            PowersOfTenNegative[i] = Math.Pow(10, -i);
        }
    }

    public Number(double real, int power)
    {
        int originalPower = 0;
        bool minus = false;
        if (real < 0)
        {
            real = -real;
            minus = true;
        }
        // Trace for 12345: the loop stops at 10^5, giving 0.12345. A sum of 5 leaves an excess of
        // 2, so the mantissa becomes 12.345 and the exponent 3.
        if (real == 0)
            power = 0;
        else if (real > 1)
        {
            while (originalPower < PowersOfTenPositive.Length - 1 && real > PowersOfTenPositive[originalPower]) ++originalPower;
            real *= PowersOfTenNegative[originalPower];
        }
        else if (real < 1)
        {
            while (-originalPower < PowersOfTenNegative.Length - 1 && real < PowersOfTenNegative[-originalPower]) --originalPower;
            real *= PowersOfTenPositive[-originalPower];
        }
        int addition = originalPower + power;
        // C# division truncates toward zero, so a negative sum gives a negative excess. For 0.05
        // the sum is -2 and the excess -2, giving mantissa 0.05 and exponent 0, which the step
        // below turns into 50 with exponent -3.
        int excess = addition - 3 * (addition / 3);
        real *= excess > 0 ? PowersOfTenPositive[excess] : PowersOfTenNegative[-excess];
        power = originalPower + power - excess;
        if (real < 1)
        {
            real *= 1000;
            power -= 3;
        }
        if (minus)
            real = -real;
        SerializedRealPart = (float)real;
        SerializedOrderPart = power;
    }

    private static double ExtractDouble(float real, int order)
    {
        if (order == 0)
            return real;
        // Exponents outside the tables are clamped: very small ones read as 0 and very large ones
        // use 10^307.
        if (order <= -PowersOfTenNegative.Length)
            return 0;
        if (order >= PowersOfTenPositive.Length)
            return real * PowersOfTenPositive[PowersOfTenPositive.Length - 1];
        if (order > 0)
            return real * PowersOfTenPositive[order];
        else
            return real * PowersOfTenNegative[-order];
    }

    public static implicit operator double(Number num)
    {
        return ExtractDouble(num.SerializedRealPart, num.SerializedOrderPart);
    }

    public static implicit operator Number(double value)
    {
        return new Number(value, 0);
    }

    private static string GetThreeDigitRealString(double value)
    {
        string str = value.ToString();
        int indexOfDot = str.IndexOf('.');
        if (indexOfDot == -1) return str;
        // Keeps at most two decimals, drops trailing zeros and a bare dot, then writes a backslash
        // in place of the dot. For example, 12.345 gives 12\34.
        int charIndex = Math.Min(str.Length - 1, indexOfDot + 2);
        while (charIndex > indexOfDot && str[charIndex] == '0')
            --charIndex;
        if (str[charIndex] == '.')
            --charIndex;
        return str.Substring(0, charIndex + 1).Replace(".", "\\");
    }

    /// <summary>
    /// Below exponent 3 the mantissa is truncated to an integer, so plain values show no decimals.
    /// </summary>
    public string RealPartString { get { return GetThreeDigitRealString(SerializedOrderPart < 3 ? (int)SerializedRealPart : SerializedRealPart); } }

    public override string ToString()
    {
        // Exponents under -3 print 0, -3 prints the plain value and 0 prints the integer part.
        // Exponents with a suffix get that suffix; all others use e notation.
        if (SerializedOrderPart < -3)
            return "0";
        if (SerializedOrderPart == -3)
            return GetThreeDigitRealString(ExtractDouble(SerializedRealPart, SerializedOrderPart));
        else if (SerializedOrderPart == 0)
            return RealPartString;

        if (mSuffixes.ContainsKey(SerializedOrderPart))
            return string.Format("{0} {1}", RealPartString, mSuffixes[SerializedOrderPart]);
        else
            return string.Format("{0:0.000000} e{1}", SerializedRealPart, SerializedOrderPart);
    }

    public static string ToString(double value)
    {
        Number n = value;
        return n.ToString();
    }

    public static string Serialize(double value)
    {
        Number n = value;
        return n.SerializedRealPart + "," + n.SerializedOrderPart;
    }

    public static double Deserialize(string token)
    {
        try
        {
            string[] realAndOrder = token.Split(',');
            double realPart = double.Parse(realAndOrder[0]);
            int orderPart = int.Parse(realAndOrder[1]);
            // The pair is rebuilt with Math.Pow. A missing part or a parse error is logged and
            // gives 0.
            return realPart * Math.Pow(10, orderPart);
        }
        catch (Exception e)
        {
            Log.ef("[Number] Exception while deserilizing {0}:\n{1}", token, e);
            return 0;
        }
    }
}
