/*
 * Generic helpers that list every value of an enum type, or parse an enum value from its name.
 */
using System;
using System.Linq;

public static class Enums
{
    public static T[] ValuesOf<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
    }

    public static T Parse<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value);
    }
}
