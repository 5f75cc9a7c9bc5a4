/*
 * Stores a float as 397 − 2x through Encrypt; Decrypt solves it back for x.
 */
using UnityEngine;

public class SecureFloat
{
    public static float Zero { get { return Encrypt(0); } }

    public static float Encrypt(float original)
    {
        return -2f * original + 397;
    }

    public static float Decrypt(float encryptedValue)
    {
        return (encryptedValue - 397) / -2f ;
    }
}
