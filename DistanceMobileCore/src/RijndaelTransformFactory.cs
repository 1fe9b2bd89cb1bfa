/*
 * Creates Rijndael encryptors and decryptors fixed to a 256-bit key, a 128-bit block, CBC mode and
 * PKCS7 padding, which is AES-256; callers must pass a 32-byte key and a 16-byte IV.
 */
using System.Security.Cryptography;

internal sealed class RijndaelTransformFactory
{
    public static ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
    {
        RijndaelManaged rijndael = CreateRijndael(key, iv);
        return rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
    }

    public static ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
    {
        RijndaelManaged rijndael = CreateRijndael(key, iv);
        return rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
    }

    private static RijndaelManaged CreateRijndael(byte[] key, byte[] iv)
    {
        // KeySize and BlockSize are assigned before Key and IV because changing a size discards
        // any key or IV already set.
        return new RijndaelManaged
        {
            KeySize = 256,
            BlockSize = 128,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7,
            Key = key,
            IV = iv
        };
    }
}
