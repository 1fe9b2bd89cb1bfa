/*
 * Wraps a payload in two layers of Rijndael encryption: an inner layer under a fresh random
 * 32-byte key, and an outer layer under a fixed key and IV. RandomKeyOldEncrypt returns Base64
 * text. RandomKeyDecrypt takes raw bytes, removes both layers and then inflates the inner
 * plaintext with Deflate.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DistanceMobileCore.Lib
{
	public class CommunicatorCrypter
	{
		private static readonly string randomKeyIv;
		private static readonly string primaryKey;
		private static readonly string primaryIv;

		/// <summary>
		/// Runs once before first use, so every method shares these strings; they hold Base64 text
		/// that is decoded at each call.
		/// </summary>
		static CommunicatorCrypter()
		{
			randomKeyIv = ai.acq(9396);
			primaryKey = ai.acq(10020);
			primaryIv = ai.acq(11118);
		}

		public static string RandomKeyOldEncrypt(string contents) => RandomKeyOldEncrypt(Encoding.UTF8.GetBytes(contents));

		public static string RandomKeyOldEncrypt(byte[] contents)
		{
			// This step only Base64-encodes the input; no compression happens on the encrypt path.
			var compressed = Encoding.UTF8.GetBytes(Convert.ToBase64String(contents));
			var randomKey = new byte[32];
			using (var random = RandomNumberGenerator.Create())
				random.GetBytes(randomKey);
			using (var compressedStream = new MemoryStream(compressed.Length))
			{
				// ToArray is read only after this using block disposes the CryptoStream, which
				// writes the final padded block.
				using (var cryptoStream = new CryptoStream(compressedStream, RijndaelTransformFactory.CreateEncryptor(randomKey, Convert.FromBase64String(randomKeyIv)), CryptoStreamMode.Write))
					cryptoStream.Write(compressed, 0, compressed.Length);
				// Holds the random key and the inner ciphertext, each Base64-encoded; the JSON
				// text is then Base64-encoded again before the outer encryption.
				var jobject = new JObject();
				jobject.Add(ai.acq(11269), Convert.ToBase64String(randomKey));
				jobject.Add(ai.acq(11286), Convert.ToBase64String(compressedStream.ToArray()));
				var json = Convert.ToBase64String(Encoding.UTF8.GetBytes(jobject.ToString()));
				var jsonBytes = Encoding.UTF8.GetBytes(json);
				using (var stream = new MemoryStream(jsonBytes.Length))
				{
					using (var cryptoStream = new CryptoStream(stream, RijndaelTransformFactory.CreateEncryptor(Convert.FromBase64String(primaryKey), Convert.FromBase64String(primaryIv)), CryptoStreamMode.Write))
						cryptoStream.Write(jsonBytes, 0, jsonBytes.Length);
					return Convert.ToBase64String(stream.ToArray());
				}
			}
		}

		public static byte[] RandomKeyDecrypt(byte[] input)
		{
			var decompressed = default(byte[]);
			var randomKey = new byte[32];
			using (var outStream = new MemoryStream(input.Length))
			{
				using (var cryptoStream = new CryptoStream(outStream, RijndaelTransformFactory.CreateDecryptor(Convert.FromBase64String(primaryKey), Convert.FromBase64String(primaryIv)), CryptoStreamMode.Write))
					cryptoStream.Write(input, 0, input.Length);
				var output = outStream.ToArray();
				// The outer plaintext must start with the raw 32-byte random key, followed by the
				// inner ciphertext; fewer than 32 bytes makes this length negative and throws.
				var contents = new byte[output.Length - 32];
				Array.Copy(output, 0, randomKey, 0, 32);
				Array.Copy(output, 32, contents, 0, contents.Length);
				using (var stream = new MemoryStream(contents.Length))
				{
					using (var cryptoStream = new CryptoStream(stream, RijndaelTransformFactory.CreateDecryptor(randomKey, Convert.FromBase64String(randomKeyIv)), CryptoStreamMode.Write))
						cryptoStream.Write(contents, 0, contents.Length);
					decompressed = Decompress(stream.ToArray());
				}
			}

			return decompressed;
		}

		/// <summary>
		/// Inflates raw Deflate data, which has no gzip header, into a new array.
		/// </summary>
		public static byte[] Decompress(byte[] zippedContent)
		{
			using (var compressed = new MemoryStream(zippedContent.Length))
			{
				using (var stream = new MemoryStream(zippedContent))
				using (var gzip = new DeflateStream(stream, CompressionMode.Decompress))
					gzip.CopyTo(compressed);
				return compressed.ToArray();
			}
		}
	}
}
