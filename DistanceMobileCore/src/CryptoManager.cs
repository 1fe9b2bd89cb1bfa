/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, using two 32-byte keys cut from one
 * random key file stored on the device. The public Encrypt and Decrypt methods load the keys
 * lazily through LoadSaveKey, which reads that file or first creates it. They then pass the chosen
 * key to CryptoProcess. CryptoProcess wraps the text in Base64 before encrypting and returns
 * Base64 ciphertext, taking the IV from the key's first 16 bytes and the cipher from
 * RijndaelTransformFactory. Callers share the instance from GetInstance, so the keys are loaded
 * once and then kept.
 */
namespace DistanceMobileCore
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    using Xamarin.Essentials;

    public class CryptoManager
    {
        /// <summary>
        /// Shared instance created on the first GetInstance call; its loaded keys stay in memory
        /// with it.
        /// </summary>
        private static CryptoManager instance;

        /// <summary>
        /// Length in bytes of each derived key; LoadSaveKey also treats any key source shorter than
        /// this as missing.
        /// </summary>
        private const int KEY_SIZE = 32;

        private const int IV_SIZE = 16;

        /// <summary>
        /// Both keys are set together by LoadSaveKey and stay null until the first encrypt or
        /// decrypt call.
        /// </summary>
        private byte[] savedKey;

        private byte[] defaultKey;

        private CryptoManager()
        {
        }

        public static CryptoManager GetInstance()
        {
            if (instance == null)
            {
                instance = new CryptoManager();
            }

            return instance;
        }

        /// <summary>
        /// Returns string.Empty for null, empty or whitespace content, and returns content
        /// unchanged for any processType other than ENCRYPT or DECRYPT. Exceptions from parsing or
        /// decryption, such as FormatException for non-Base64 input, reach the caller.
        /// </summary>
        private string CryptoProcess(string processType, string content, byte[] key)
        {
            string result;
            if (!string.IsNullOrWhiteSpace(content))
            {
                switch (processType)
                {
                    // Example: "hi" becomes Base64 "aGk=" (4 bytes), PKCS7 pads that to one
                    // 16-byte block, and the result is the Base64 of 16 bytes, 24 characters.
                    case "ENCRYPT":

                        // Base64. Encoding :Utf-8
                        string base64Content = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(content));

                        // base64문자열 바이트 형태로 변환.
                        byte[] contentBuffer = System.Text.Encoding.UTF8.GetBytes(base64Content);

                        // Encrypt.
                        using (MemoryStream m = new MemoryStream(contentBuffer.Length))
                        {
                            // Disposing the CryptoStream at the end of this block writes the final
                            // padded block, so ToArray is read only afterwards; ToArray still
                            // works on the MemoryStream closed with it.
                            using (CryptoStream c = new CryptoStream(m, RijndaelTransformFactory.CreateEncryptor(key, CreateIVValue(key)), CryptoStreamMode.Write))
                            {
                                c.Write(contentBuffer, 0, contentBuffer.Length);
                            }

                            result = Convert.ToBase64String(m.ToArray());
                        }

                        break;
                    case "DECRYPT":

                        // Base64.
                        byte[] encryBuffer = Convert.FromBase64String(content);

                        // Decrypt.
                        using (MemoryStream m = new MemoryStream(encryBuffer.Length))
                        {
                            // As in encryption, the plaintext is complete only once this
                            // CryptoStream has been disposed.
                            using (CryptoStream c = new CryptoStream(m, RijndaelTransformFactory.CreateDecryptor(key, CreateIVValue(key)), CryptoStreamMode.Write))
                            {
                                c.Write(encryBuffer, 0, encryBuffer.Length);
                            }

                            // The decrypted bytes are the UTF-8 Base64 text made by the encrypt
                            // branch, so they are decoded twice: Base64 back to bytes, then UTF-8
                            // back to the original string.
                            byte[] resultBuffer = m.ToArray();

                            // Get Base64.
                            byte[] resultBase64 = Convert.FromBase64String(System.Text.Encoding.UTF8.GetString(resultBuffer));

                            // Result.
                            result = System.Text.Encoding.UTF8.GetString(resultBase64);
                        }

                        break;
                    default:
                        result = content;
                        break;
                }

                return result;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// LoadSaveKey fills both keys, so checking either field is enough to trigger loading for
        /// all four methods.
        /// </summary>
        public string EncryptByDefaultKey(string content)
        {
            if (defaultKey == null)
            {
                LoadSaveKey();
            }

            return CryptoProcess("ENCRYPT", content, this.defaultKey);
        }

        public string EncryptBySavedKey(string content)
        {
            if (savedKey == null)
            {
                LoadSaveKey();
            }

            return CryptoProcess("ENCRYPT", content, this.savedKey);
        }

        public string DecryptByDefaultKey(string content)
        {
            if (defaultKey == null)
            {
                LoadSaveKey();
            }

            return CryptoProcess("DECRYPT", content, this.defaultKey);
        }

        public string DecryptBySavedKey(string content)
        {
            if (savedKey == null)
            {
                LoadSaveKey();
            }

            return CryptoProcess("DECRYPT", content, this.savedKey);
        }

        private void LoadSaveKey()
        {
            byte[] keySource = null;

            string saveKeyPath = FileManager.GetFilePath(AndroidConstants.ENVIRONMENT_KEY);
            if (System.IO.File.Exists(saveKeyPath))
            {
                // The file always holds Base64 text. Android decodes it back to the raw bytes
                // (1024 when created here); other platforms use the UTF-8 bytes of that text (1368
                // for 1024 random bytes).
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // Android(Base64).
                    keySource = Convert.FromBase64String(FileManager.ReadFile(saveKeyPath));
                }
                else
                {
                    // Other Platform(Utf-8).
                    keySource = System.Text.Encoding.UTF8.GetBytes(FileManager.ReadFile(saveKeyPath));
                }
            }

            // Create Key.
            if (keySource == null || keySource.Length < KEY_SIZE)
            {
                // A missing file or a source under 32 bytes is replaced by 1024 fresh random
                // bytes, and the file is overwritten, so the keys derived afterwards differ from
                // any earlier ones.
                keySource = new byte[1024];

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // Key 생성 후 File에 Write.
                    FillRandom(keySource);
                    // Only the Base64 text is written, and a new non-Android source is converted
                    // the same way below, so a later read yields the same bytes on each platform.
                    FileManager.WriteFile(saveKeyPath, Convert.ToBase64String(keySource));
                }
                else
                {
                    // Create.
                    FillRandom(keySource);

                    // Write Base64.
                    FileManager.WriteFile(saveKeyPath, Convert.ToBase64String(keySource));

                    // Convert To UTF-8 Byte.
                    keySource = System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(keySource));
                }
            }

            // Each key is the 32 bytes ending at Math.Abs(value) % length; with a 1024-byte
            // source, 2215625 % 1024 = 713 gives bytes 682–713 and 261548299 % 1024 = 267 gives
            // bytes 236–267.
            this.defaultKey = CreateSubString(keySource, 2215625);
            this.savedKey = CreateSubString(keySource, -261548299);
        }

        /// <summary>
        /// Fills the whole buffer with cryptographically strong random bytes.
        /// </summary>
        private static void FillRandom(byte[] buffer)
        {
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(buffer);
            }
        }

        /// <summary>
        /// Copies 32 bytes walking backwards from the start index, so the result is the run ending
        /// at that index in forward order, wrapping to the end of key after index 0. Example with
        /// length 1024 and start 5: newBytes[26..31] = key[0..5] and newBytes[0..25] =
        /// key[998..1023].
        /// </summary>
        private byte[] CreateSubString(byte[] key, int randomValue)
        {
            byte[] newBytes;
            int length;

            length = key.Length;

            // Randomize the first byte.
            int i = Math.Abs(randomValue) % length;

            int pos = KEY_SIZE - 1;

            // Encode into 32 byte array.
            newBytes = new byte[KEY_SIZE];
            for (; pos >= 0; --pos)
            {
                newBytes[pos] = key[i];

                // Wraparound the source.
                i = (i == 0) ? length - 1 : i - 1;
            }

            return newBytes;
        }

        /// <summary>
        /// Returns the first 16 bytes of the given key as the IV, or an empty array for a key under
        /// 16 bytes; the derived keys are always 32 bytes, so here it is always 16.
        /// </summary>
        private byte[] CreateIVValue(byte[] iv)
        {
            int i;
            if (iv.Length < IV_SIZE)
            {
                return System.Text.Encoding.UTF8.GetBytes(string.Empty);
            }

            byte[] newIV = new byte[IV_SIZE];
            for (i = 0; i < IV_SIZE; ++i)
            {
                newIV[i] = iv[i];
            }

            return newIV;
        }
    }
}
