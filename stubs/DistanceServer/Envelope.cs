// Stands in for the servers' side of the app's transport envelope (001 Lib/CommunicatorCrypter.cs).
// It mirrors the client's code without referencing it: keys, IVs and the two field names come from the
// same `ai.acq` ids, through the stand-in stubs/ai.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace DistanceServer
{
    public static class Envelope
    {
        private static readonly byte[] randomKeyIv = Convert.FromBase64String(ai.acq(9396));
        private static readonly byte[] primaryKey = Convert.FromBase64String(ai.acq(10020));
        private static readonly byte[] primaryIv = Convert.FromBase64String(ai.acq(11118));

        /// <summary>
        /// Opens a request body: URL-encoded base64 of AES(primary) over base64 of the JSON
        /// {key field: random key, data field: AES(random key) over base64 of the payload}.
        /// Throws on any tampering that breaks a layer.
        /// </summary>
        public static JObject Open(string body)
        {
            var outer = Transform(Convert.FromBase64String(HttpUtility.UrlDecode(body)), primaryKey, primaryIv, false);
            var wrapper = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.UTF8.GetString(outer))));
            var randomKey = Convert.FromBase64String((string)wrapper[ai.acq(11269)]);
            var inner = Transform(Convert.FromBase64String((string)wrapper[ai.acq(11286)]), randomKey, randomKeyIv, false);
            return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.UTF8.GetString(inner))));
        }

        /// <summary>
        /// Seals an answer the way CommunicatorCrypter.RandomKeyDecrypt opens it:
        /// AES(primary) over [32-byte random key + AES(random key) over raw-deflate(UTF-8 JSON)].
        /// </summary>
        public static byte[] Seal(string json)
        {
            byte[] deflated;
            using (var buffer = new MemoryStream())
            {
                using (var deflate = new DeflateStream(buffer, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(json);
                    deflate.Write(bytes, 0, bytes.Length);
                }
                deflated = buffer.ToArray();
            }

            var randomKey = RandomNumberGenerator.GetBytes(32);
            var inner = Transform(deflated, randomKey, randomKeyIv, true);
            var plain = new byte[32 + inner.Length];
            Array.Copy(randomKey, plain, 32);
            Array.Copy(inner, 0, plain, 32, inner.Length);
            return Transform(plain, primaryKey, primaryIv, true);
        }

        // AES-256-CBC with PKCS7 padding, as the client's RijndaelTransformFactory builds it.
        private static byte[] Transform(byte[] data, byte[] key, byte[] iv, bool encrypt)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return encrypt
                    ? aes.EncryptCbc(data, iv, PaddingMode.PKCS7)
                    : aes.DecryptCbc(data, iv, PaddingMode.PKCS7);
            }
        }
    }
}
