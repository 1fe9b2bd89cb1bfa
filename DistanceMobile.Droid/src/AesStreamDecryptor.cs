/// <summary>
/// Reads a stream that starts with encrypted and compressed flags, a length-prefixed header
/// XOR-masked with a 4-byte mask, then the payload; the unmasked header supplies the AES IV and
/// key. DecryptToMemory parses this prefix, then decrypts, passes compressed data through
/// StreamHelper.ie, or copies the payload. CopyStream moves bytes in 4096-byte chunks.
/// </summary>
internal class AesStreamDecryptor
{
    public static System.IO.MemoryStream DecryptToMemory(System.IO.Stream e)
    {
        var binaryReader = new System.IO.BinaryReader(e);
        var aes = System.Security.Cryptography.Aes.Create();
        var isEncrypted = binaryReader.ReadBoolean();
        var isCompressed = binaryReader.ReadBoolean();
        var headerLength = binaryReader.ReadUInt16();
        var header = new byte[headerLength];
        binaryReader.Read(header, 0, headerLength);
        var mask = new byte[4];
        binaryReader.Read(mask, 0, 4);
        for (var index = 0; index < headerLength; index++)
        {
            // The mask repeats every four bytes, so header byte 5 is XORed with mask[1].
            header[index] = (byte)(header[index] ^ mask[index % 4]);
        }
        var headerReader = new System.IO.BinaryReader(new System.IO.MemoryStream(header, false));
        // The leading string and flag are read only to move past them to the IV.
        headerReader.ReadString();
        headerReader.ReadBoolean();
        var ivLength = headerReader.ReadByte();
        var iv = new byte[ivLength];
        headerReader.Read(iv, 0, ivLength);
        aes.IV = iv;
        var keyLength = headerReader.ReadByte();
        var key = new byte[keyLength];
        headerReader.Read(key, 0, keyLength);
        aes.Key = key;
        var memoryStream = new System.IO.MemoryStream();
        if (isEncrypted)
        {
            // Decryption starts at e's current position, just after the mask.
            using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(e, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {
                CopyStream(cryptoStream, memoryStream);
            }
            if (isCompressed)
            {
                // Rewinds so StreamHelper.ie reads the decrypted bytes from the start.
                memoryStream.Position = 0L;
                var unpackedStream = new System.IO.MemoryStream();
                StreamHelper.ie(memoryStream, unpackedStream);
                memoryStream = unpackedStream;
            }
        }
        else if (isCompressed)
        {
            StreamHelper.ie(e, memoryStream);
        }
        else
        {
            CopyStream(e, memoryStream);
        }
        // Rewinds so the caller reads from the first byte.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    private static void CopyStream(System.IO.Stream source, System.IO.Stream destination)
    {
        var buffer = new byte[4096];
        while (true)
        {
            var count = source.Read(buffer, 0, buffer.Length);
            // A read of zero bytes ends the copy.
            if (count <= 0)
            {
                break;
            }
            destination.Write(buffer, 0, count);
        }
    }
}
