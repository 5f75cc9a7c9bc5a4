/*
 * Assorted extension helpers. They pick random items from lists and arrays, swap list elements,
 * rotate a vector, and write and read vectors as text. Others map wave types to enemy types,
 * search a list with a predicate and test touch phases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class VariousExtensions
{
    /// <summary>
    /// Random.Range(int, int) excludes its upper bound, so every index can be picked. The list
    /// needs at least one element; the overload below returns defaultValue when it is empty.
    /// </summary>
    public static T PickOne<T>(this List<T> theList)
    {
        return theList[UnityEngine.Random.Range(0, theList.Count)];
    }

    public static T PickOne<T>(this List<T> theList, T defaultValue)
    {
        return theList.Count > 0 ? theList[UnityEngine.Random.Range(0, theList.Count)] : defaultValue;
    }

    public static T PickOneAndRemove<T>(this List<T> theList)
    {
        int randomIndex = UnityEngine.Random.Range(0, theList.Count);
        T item = theList[randomIndex];
        theList.RemoveAt(randomIndex);
        return item;
    }

    public static T PickOne<T>(this T[] theList)
    {
        return theList[UnityEngine.Random.Range(0, theList.Length)];
    }

    public static T PickOne<T>(this T[] theList, T defaultValue)
    {
        return theList.Length > 0 ? theList[UnityEngine.Random.Range(0, theList.Length)] : defaultValue;
    }

    /// <summary>
    /// Swaps the two elements instead of moving one and shifting the rest; for example, [a, b, c]
    /// with 0 and 2 gives [c, b, a].
    /// </summary>
    public static void Reposition<T>(this List<T> theList, int index, int newIndex)
    {
        if (index == newIndex) return;
        var temp = theList[index];
        theList[index] = theList[newIndex];
        theList[newIndex] = temp;
    }

    public static Vector3 Rotate2D(this Vector3 self, float angleInDegrees)
    {
        var angleInRadians = Mathf.Deg2Rad * angleInDegrees;
        var cosine = Mathf.Cos(angleInRadians);
        var sine = Mathf.Sin(angleInRadians);
        // Rotates about the x axis in the y-z plane and leaves x as is; 90 degrees turns (0, 1, 0)
        // into (0, 0, -1).
        return new Vector3(self.x,
            self.z * sine + self.y * cosine,
            self.z * cosine - self.y * sine);
    }

    public static string Serialize(this Vector3 self)
    {
        // Invariant culture keeps the decimal point a dot, so commas only ever separate the three
        // components.
        return string.Join(",", new[] { self.x.ToString(CultureInfo.InvariantCulture), self.y.ToString(CultureInfo.InvariantCulture), self.z.ToString(CultureInfo.InvariantCulture) });
    }

    public static Vector3 DeserializeVector(string literal)
    {
        try
        {
            // Any bad input, such as fewer than three parts or a number that cannot be parsed, is
            // logged and gives Vector3.zero.
            var components = literal.Split(',');
            return new Vector3(float.Parse(components[0], CultureInfo.InvariantCulture), float.Parse(components[1], CultureInfo.InvariantCulture), float.Parse(components[2], CultureInfo.InvariantCulture));
        }
        catch (Exception e)
        {
            Log.ef("[Extensions] Could not parse vector3 from {0} with exception\n{1}", literal, e);
            return Vector3.zero;
        }
    }

    public static EnemyType GetEnemyType(this WaveType waveType)
    {
        switch (waveType)
        {
            case WaveType.Boss: return EnemyType.Boss;
            case WaveType.Normal: return EnemyType.Enemy;
            case WaveType.GoldChest: return EnemyType.GoldChest;
            // Any other wave type throws, so a new WaveType needs a case here.
            default: throw new NotImplementedException("[Wave] Conversion from " + waveType + " to EnemyType is not implemented");
        }
    }

    public static int IndexOf<TSource>(this IList<TSource> source, Func<TSource, bool> predicate)
    {
        for (int i = 0; i < source.Count; i++)
        {
            if (predicate(source[i])) return i;
        }

        return -1;
    }

    public static bool IsTouching(this Touch touch)
    {
        // Began, Moved and Stationary count as touching; every other phase does not.
        switch (touch.phase)
        {
            case TouchPhase.Began:
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                return true;
            default:
                return false;
        }
    }
}
