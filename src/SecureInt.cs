/*
 * Stores an int as ~(x + 397); Decrypt reverses it with ~y − 397, wrapping included.
 */
using UnityEngine;

public class SecureInt
{
    public static int Zero { get { return Encrypt(0) ; } }

    public static int Encrypt(int original)
    {
        return ~(original + 397);
    }

    public static int Decrypt(int encryptedValue)
    {        
        return ~encryptedValue - 397;
    }
}
