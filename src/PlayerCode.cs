/*
 * Formats the player's numeric ID as a base-36 code using 0-9 then A-Z, prefixed with '#'.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerCode : MonoBehaviour
{
    static string mAlphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public static string GetUniquePlayerId()
    {
        // Unregistered players (ID 0) get a placeholder of six dashes.
        if (Player.ID == 0)
            return "------";

        var number = Player.ID;
        var result = new Stack<int>();

        const int codeCount = 36;

        // Digits are pushed least significant first and popped in reverse. Example: 1296 pushes 0,
        // 0, then 1, giving "#100"; 1295 gives "#ZZ".
        while (number >= codeCount)
        {
            result.Push(number % codeCount);
            number /= codeCount;
        }

        result.Push(number);

        var id = new StringBuilder();
        while (result.Count > 0)
        {
            id.Append(mAlphabet[result.Pop()]);
        }
        return "#" + id;
    }
}
