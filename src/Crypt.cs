/*
 * Encrypts and decrypts network payloads. A random 16-digit key string is made, and its ASCII
 * bytes serve as a 16-byte AES key. Data is zero-padded to whole blocks and encrypted in ECB mode
 * with the library padding turned off; decryption strips the trailing zero bytes again. Encrypt
 * and Decrypt must be given the same key string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class Crypt
{
    const int BLOCK_SIZE = 16;

    private static RandomNumberGenerator mRandom = RandomNumberGenerator.Create();

    public static string GenerateKey()
    {
        char[] chars = new char[BLOCK_SIZE];
        byte[] buffer = new byte[1];
        for (var i = 0; i < BLOCK_SIZE; i++)
        {
            // Bytes 250 to 255 are drawn again, so the remaining 250 values split evenly over the
            // ten digits; for example, 137 gives '7'.
            do
                mRandom.GetBytes(buffer);
            while (buffer[0] >= 250);
            chars[i] = (char)(48 + buffer[0] % 10);
        }
        return new string(chars);
    }

    /// <summary>
    /// Right-pads proposedKey with padChar to 16 characters. A longer key is returned unchanged.
    /// </summary>
    public static string GenerateKey(string proposedKey, char padChar)
    {
        StringBuilder builder = new StringBuilder(BLOCK_SIZE);
        builder.Append(proposedKey);
        for (int i = proposedKey.Length; i < BLOCK_SIZE; i++)
            builder.Append(padChar);
        return builder.ToString();
    }

    public static byte[] Encrypt(string data, string secret)
    {
        var key = Encoding.ASCII.GetBytes(secret);
        var plainBytes = Encoding.UTF8.GetBytes(data);
        Pad(ref plainBytes);
        using (Aes encryptor = Aes.Create())
        {
            encryptor.Key = key;
            encryptor.Padding = PaddingMode.None;
            encryptor.Mode = CipherMode.ECB;
            ICryptoTransform encryptTransform = encryptor.CreateEncryptor();
            using (MemoryStream ms = new MemoryStream())
            {
                // The CryptoStream is disposed before ToArray, so its final block is flushed into
                // the memory stream first.
                using (CryptoStream cs = new CryptoStream(ms, encryptTransform, CryptoStreamMode.Write))
                    cs.Write(plainBytes, 0, plainBytes.Length);
                return ms.ToArray();
            }
        }
    }

    public static string Decrypt(byte[] data, string secret)
    {
        // Without padding, the output is exactly as long as the input, so a fixed buffer of that
        // size wrapped in the MemoryStream receives it.
        byte[] plainBytes = new byte[data.Length];
        using (MemoryStream ms = new MemoryStream(plainBytes))
        {
            using (Aes decryptor = Aes.Create())
            {
                decryptor.Mode = CipherMode.ECB;
                decryptor.Padding = PaddingMode.None;
                decryptor.Key = Encoding.ASCII.GetBytes(secret);
                using (CryptoStream cs = new CryptoStream(ms, decryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    cs.Write(data, 0, data.Length);
            }
        }
        Unpad(ref plainBytes);
        return Encoding.UTF8.GetString(plainBytes);
    }

    private static void Pad(ref byte[] data)
    {
        // For example, 20 bytes grow to 32 and the new bytes are zero; 16 or 0 bytes stay as they
        // are.
        if (data.Length % BLOCK_SIZE != 0)
            Array.Resize(ref data, data.Length + BLOCK_SIZE - (data.Length % BLOCK_SIZE));
    }

    private static void Unpad(ref byte[] data)
    {
        // Counts the trailing zero bytes and cuts them off; for example, data ending in 'a', 0, 0
        // loses its last two bytes.
        if (data.Length > 0 && data[data.Length - 1] == 0)
        {
            int c = 1;
            while (data[data.Length - c - 1] == 0)
                ++c;
            Array.Resize(ref data, data.Length - c);
        }
    }
}
