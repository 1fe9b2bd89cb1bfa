/*
 * Decompresses a bit-packed, Huffman-coded stream in the deflate style. CopyStream pumps an
 * Inflater in 4096-byte chunks into an output stream. The Inflater pulls bits through a BitReader
 * and reads a block header whenever no block is active. It then either copies raw stored bytes or
 * decodes literal, length and distance symbols with trees from DeflateTables. Every output byte
 * also goes into a SlidingWindow so back references can copy recent output, and a match that
 * overflows the caller's buffer is kept in pendingLength and distance and resumed on the next
 * Read.
 */
using System;
using System.IO;

/// <summary>
/// Decodes a deflate-style compressed stream.
/// </summary>
internal sealed class DeflateDecoder
{
    /// <summary>
    /// Decompresses the whole of <paramref name="input"/> into <paramref name="output"/>.
    /// </summary>
    public static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        Inflater inflater = new Inflater(input);
        while (true)
        {
            int read = inflater.Read(buffer, 0, buffer.Length);
            // Read returns fewer than the requested bytes only once the inflater has finished, so
            // 0 here means the end of the data.
            if (read <= 0)
            {
                break;
            }

            output.Write(buffer, 0, read);
        }
    }

    public sealed class Inflater
    {
        /// <summary>
        /// Single bit source shared by header parsing, table reading and symbol decoding, so calls
        /// must stay in stream order.
        /// </summary>
        BitReader input;

        /// <summary>
        /// Null for stored blocks; otherwise bqs is walked for literal/length symbols and bqt for
        /// distance symbols.
        /// </summary>
        HuffmanTables tables;

        /// <summary>
        /// Set from a header's first bit; once true, the next header attempt reports the end of the
        /// stream.
        /// </summary>
        bool isLastBlock;

        /// <summary>
        /// Bytes of the current stored block not yet handed to a caller.
        /// </summary>
        int storedRemaining;

        /// <summary>
        /// Bit positions from the reader's running counter, captured at header start and after each
        /// header or data read.
        /// </summary>
        long blockStart;

        long blockEnd;

        bool isFinished;

        /// <summary>
        /// Bytes of the current back reference still to copy, at the offset held in distance,
        /// carried across Read calls.
        /// </summary>
        int pendingLength;

        /// <summary>
        /// Preset to true for stored blocks so the Huffman path is skipped; for coded blocks it
        /// becomes true when symbol 256 is decoded.
        /// </summary>
        bool isEndOfBlock;

        /// <summary>
        /// Back references may reach at most this many bytes behind the current output.
        /// </summary>
        SlidingWindow window = new SlidingWindow(32769);

        /// <summary>
        /// -1 means no active block; 1 is stored, 4 uses the fixed tables, 5 reads its tables from
        /// the stream.
        /// </summary>
        int blockType = -1;

        int distance = -1;

        /// <summary>
        /// Creates a new inflater reading from the given stream.
        /// </summary>
        public Inflater(Stream stream)
        {
            input = new BitReader(stream);
        }

        /// <summary>
        /// Reads decompressed data into <paramref name="buffer"/>.
        /// </summary>
        /// <returns>
        /// The number of bytes written; 0 at the end of the stream.
        /// </returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || isFinished)
            {
                return 0;
            }

            int total = 0;
            while (total < count)
            {
                // ReadBlockHeader either sets blockType to a 3-bit value or returns false, so this
                // runs once per block boundary.
                while (blockType < 0 && !isFinished)
                {
                    isFinished = !ReadBlockHeader();
                }

                if (isFinished)
                {
                    break;
                }

                int read = ReadBlockData(buffer, offset + total, count - total);
                // A block yields 0 bytes only once it is used up, so it is dropped and the next
                // header is read on the following pass.
                if (read <= 0)
                {
                    blockType = -1;
                    continue;
                }

                total += read;
            }

            return total;
        }

        /// <summary>
        /// Reads the header of the next block.
        /// </summary>
        /// <returns>
        /// false if the last block has already been read
        /// </returns>
        bool ReadBlockHeader()
        {
            if (isLastBlock)
            {
                return false;
            }

            blockStart = input.position;
            // The first bit is the last-block flag and the next three bits give the block type.
            isLastBlock = input.ReadBits(1) > 0;
            blockType = input.ReadBits(3);
            if (blockType == 1)
            {
                // Stored data starts on a byte boundary, and ReadRaw bypasses the bit buffer, so
                // the partial byte is discarded first.
                input.AlignToByte();
                // The 16-bit length field is XORed with a fixed constant to give the stored byte
                // count.
                storedRemaining = input.ReadBits(16) ^ 25377;
                tables = null;
                isEndOfBlock = true;
            }
            else if (blockType == 4)
            {
                storedRemaining = 0;
                tables = DeflateTables.bph;
                isEndOfBlock = false;
            }
            else if (blockType == 5)
            {
                HuffmanEntry[] literalEntries;
                HuffmanEntry[] distanceEntries;
                // The code-length header and the run of code lengths are consumed here before any
                // data symbol is decoded.
                ReadDynamicTables(input, out literalEntries, out distanceEntries);
                storedRemaining = 0;
                tables = DeflateTables.bpr(literalEntries, distanceEntries);
                isEndOfBlock = false;
            }

            blockEnd = input.position;
            return true;
        }

        /// <summary>
        /// Decodes data of the current block.
        /// </summary>
        /// <returns>
        /// The number of bytes written to <paramref name="buffer"/>.
        /// </returns>
        int ReadBlockData(byte[] buffer, int offset, int count)
        {
            // Kept so the result is the number of bytes written, offset minus start.
            int start = offset;
            if (blockType == 1)
            {
                if (storedRemaining > 0)
                {
                    // Copies only what fits; the rest stays in storedRemaining for later calls.
                    int length = Math.Min(count, storedRemaining);
                    input.ReadRaw(buffer, offset, length);
                    // Stored bytes enter the window too, so later coded blocks can refer back into
                    // them.
                    window.WriteBytes(buffer, offset, length);
                    storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            }
            else if (!isEndOfBlock)
            {
                // A match cut short by a full buffer in the previous call is finished before any
                // new symbol is decoded.
                if (pendingLength > 0)
                {
                    CopyMatch(buffer, ref offset, ref count);
                }

                while (count > 0)
                {
                    int symbol = DecodeSymbol(input, tables.bqs);
                    // The flag persists, so the next call returns 0 and Read moves on to the next
                    // header.
                    isEndOfBlock = symbol == 256;
                    if (isEndOfBlock)
                    {
                        break;
                    }

                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count -= 1;
                        continue;
                    }

                    if (symbol <= 285)
                    {
                        int length = ReadLength(input, symbol);
                        int matchDistance = ReadDistance(input, tables.bqt);
                        // Valid distances are 1 to WindowSize; for example 0 or 40000 throws.
                        if (matchDistance <= 0 || matchDistance > window.WindowSize)
                        {
                            throw new InvalidDataException("Invalid back reference distance.");
                        }

                        // Stored in fields so CopyMatch can resume the match if the buffer fills
                        // mid-copy.
                        distance = matchDistance;
                        pendingLength = length;
                        CopyMatch(buffer, ref offset, ref count);
                    }
                }
            }

            blockEnd = input.position;
            return offset - start;
        }

        /// <summary>
        /// Copies as much of the pending back reference as fits into the buffer.
        /// </summary>
        void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            // Copies the smaller of the pending length and the free space; count and pendingLength
            // are reduced by that full amount up front.
            int length = Math.Min(pendingLength, count);
            // At most distance bytes are fetched because a longer match overlaps its own output
            // and repeats that chunk. With distance 3 and length 8, the chunk "abc" is written
            // twice and then 2 more bytes, giving "abcabcab".
            byte[] bytes = window.GetLastBytes(distance, Math.Min(length, distance));
            count = count - length;
            pendingLength -= length;
            while (length > bytes.Length)
            {
                Array.Copy(bytes, 0, buffer, offset, bytes.Length);
                offset = offset + bytes.Length;
                length -= bytes.Length;
                window.WriteBytes(bytes, 0, bytes.Length);
            }

            Array.Copy(bytes, 0, buffer, offset, length);
            offset = offset + length;
            window.WriteBytes(bytes, 0, length);
        }

        /// <summary>
        /// Skips the given number of decompressed bytes.
        /// </summary>
        /// <returns>
        /// true if all bytes could be skipped
        /// </returns>
        public bool SkipBytes(int count)
        {
            byte[] buffer = new byte[1024];
            int read;
            // Requests at most 1024 bytes at a time and stops early when Read returns 0 at the end
            // of the data.
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
            {
                count -= read;
            }

            // False when the data ends first; skipping 3000 bytes with 2000 left returns false.
            return count <= 0;
        }

        /// <summary>
        /// Reads and discards the rest of the stream.
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            do
            {
            } while (Read(buffer, 0, 1024) > 0);
        }

        static int DecodeSymbol(BitReader reader, HuffmanTree node)
        {
            // Walks one bit per level, 1 to bqr and 0 to bqq, until a node with bqo set, whose bqp
            // is the symbol.
            while (node != null && !node.bqo)
            {
                node = reader.ReadBits(1) > 0 ? node.bqr : node.bqq;
            }

            return node.bqp;
        }

        static int ReadLength(BitReader reader, int symbol)
        {
            int baseLength;
            int extraBits;
            // bpu gives the base length and extra-bit count for a symbol in the range 257 to 285;
            // any extra bits are added to the base.
            DeflateTables.bpu(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }

            return baseLength;
        }

        static int ReadDistance(BitReader reader, HuffmanTree tree)
        {
            int code = DecodeSymbol(reader, tree);
            // The decoded distance symbol indexes the base table bpl and the extra-bit table bpm.
            int baseDistance = DeflateTables.bpl[code];
            int extraBits = DeflateTables.bpm[code];
            if (extraBits <= 0)
            {
                return baseDistance;
            }

            int extra = reader.ReadBits(extraBits);
            return baseDistance + extra;
        }

        void ReadDynamicTables(BitReader reader, out HuffmanEntry[] literalEntries, out HuffmanEntry[] distanceEntries)
        {
            // Five bits plus 257 give the literal/length count, five bits plus 1 the distance
            // count, and four bits plus 4 the code-length count; for example, a value of 29 gives
            // 286 literal codes.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = DeflateTables.bpi;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++)
            {
                // Lengths arrive in the permuted order from bpi; entries that are not sent stay 0.
                codeLengthLengths[order[i]] = reader.ReadBits(3);
            }

            HuffmanTree codeLengthTree = DeflateTables.bps(DeflateTables.bpp(codeLengthLengths));
            // One run covers both alphabets, so a repeat may cross from literal lengths into
            // distance lengths before the split below.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalEntries = new HuffmanEntry[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                literalEntries[i].CodeLength = lengths[i];
            }

            DeflateTables.bpq(literalEntries);

            distanceEntries = new HuffmanEntry[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                distanceEntries[i].CodeLength = lengths[i + literalCount];
            }

            DeflateTables.bpq(distanceEntries);
        }

        static int[] ReadCodeLengths(BitReader reader, HuffmanTree tree, int count)
        {
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++)
            {
                int value = DecodeSymbol(reader, tree);
                // Values 0 to 15 are literal code lengths; 16 to 18 encode runs.
                if (value < 16)
                {
                    lengths[i] = value;
                }
                else if (value == 16)
                {
                    // Repeats the previous length 3 to 6 times, so it is rejected at the first
                    // position or when it would overrun count.
                    int repeat = reader.ReadBits(2) + 3;
                    if (i == 0 || i + repeat > count)
                    {
                        throw new InvalidDataException("Invalid code length repeat.");
                    }

                    for (int j = 0; j < repeat; j++)
                    {
                        lengths[i + j] = lengths[i - 1];
                    }

                    i += repeat - 1;
                }
                else if (value == 17)
                {
                    int zeros = reader.ReadBits(3) + 3;
                    // Zeros need no writing because the array starts zeroed; the loop's own
                    // increment supplies the final step, hence minus 1.
                    i += zeros - 1;
                }
                else if (value == 18)
                {
                    // Skips 11 to 138 zero lengths.
                    int zeros = reader.ReadBits(7) + 11;
                    i += zeros - 1;
                }
            }

            return lengths;
        }
    }

    /// <summary>
    /// Bits are consumed least-significant first, with each new byte appended above the bits
    /// already buffered.
    /// </summary>
    sealed class BitReader
    {
        uint bitBuffer;

        /// <summary>
        /// bitOffset is the next unread bit in bitBuffer and bitCount the number of bits loaded
        /// into it.
        /// </summary>
        int bitOffset;

        int bitCount;

        Stream stream;

        /// <summary>
        /// Total bits consumed, including bits dropped by AlignToByte and 8 per raw byte.
        /// </summary>
        internal long position;

        internal BitReader(Stream stream)
        {
            this.stream = stream;
        }

        internal int ReadBits(int count)
        {
            position += count;
            // Loads whole bytes until enough unread bits are buffered: with bitCount 8, bitOffset
            // 6 and count 5, one byte is loaded.
            for (int needed = count - (bitCount - bitOffset); needed > 0; needed -= 8)
            {
                // ReadByte returns -1 at the end of the stream, and the checked cast then throws
                // OverflowException.
                bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                bitCount += 8;
            }

            int value = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
            bitOffset += count;
            if (bitCount == bitOffset)
            {
                bitCount = bitOffset = 0;
                bitBuffer = 0u;
                return value;
            }

            // Drops fully consumed bytes so unread bits stay near the bottom and the 32-bit buffer
            // does not overflow.
            if (bitOffset >= 8)
            {
                bitBuffer >>= bitOffset;
                bitCount -= bitOffset;
                bitOffset = 0;
            }

            return value;
        }

        internal void AlignToByte()
        {
            // Fewer than 8 unread bits remain after any ReadBits, so discarding them skips exactly
            // to the next byte boundary.
            if (bitCount != bitOffset)
            {
                position += bitCount - bitOffset;
            }

            bitCount = bitOffset = 0;
            bitBuffer = 0u;
        }

        internal void ReadRaw(byte[] buffer, int offset, int count)
        {
            // Reads straight from the stream, so AlignToByte must be called first; position grows
            // by 8 per byte actually returned.
            int read = stream.Read(buffer, offset, count);
            position += read << 3;
        }
    }

    /// <summary>
    /// Circular buffer holding the last WindowSize output bytes; writePosition is the next slot to
    /// fill and totalWritten counts every byte ever written.
    /// </summary>
    sealed class SlidingWindow
    {
        byte[] buffer;

        int writePosition;

        internal int WindowSize;

        internal long totalWritten;

        internal SlidingWindow(int size)
        {
            WindowSize = size;
            buffer = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            buffer[writePosition++] = value;
            if (writePosition >= WindowSize)
            {
                writePosition = 0;
            }

            totalWritten++;
        }

        internal void WriteBytes(byte[] data, int offset, int count)
        {
            totalWritten += count;
            // Only the last WindowSize bytes of a large write are kept, laid out from index 0.
            if (count >= WindowSize)
            {
                Array.Copy(data, offset + count - WindowSize, buffer, 0, WindowSize);
                writePosition = 0;
                return;
            }

            // A write that crosses the end is split; with WindowSize 10, writePosition 8 and count
            // 5, 2 bytes go to 8–9, 3 bytes go to 0–2, and writePosition becomes 3.
            if (writePosition + count > WindowSize)
            {
                int first = WindowSize - writePosition;
                int rest = writePosition + count - WindowSize;
                Array.Copy(data, offset, buffer, writePosition, first);
                Array.Copy(data, offset + first, buffer, 0, rest);
                writePosition = rest;
                return;
            }

            Array.Copy(data, offset, buffer, writePosition, count);
            writePosition += count;
            if (writePosition == WindowSize)
            {
                writePosition = 0;
            }
        }

        /// <summary>
        /// Returns length bytes starting distance bytes behind writePosition; callers keep length
        /// at most distance.
        /// </summary>
        internal byte[] GetLastBytes(int distance, int length)
        {
            byte[] result = new byte[length];
            if (writePosition >= distance)
            {
                Array.Copy(buffer, writePosition - distance, result, 0, length);
                return result;
            }

            // The number of those bytes that lie at the end of the buffer; with WindowSize 10,
            // writePosition 2, distance 5 and length 4, 3 bytes come from 7–9 and 1 from index 0.
            int wrapped = distance - writePosition;
            if (wrapped >= length)
            {
                Array.Copy(buffer, WindowSize - wrapped, result, 0, length);
                return result;
            }

            Array.Copy(buffer, WindowSize - wrapped, result, 0, wrapped);
            Array.Copy(buffer, 0, result, wrapped, length - wrapped);
            return result;
        }
    }
}
