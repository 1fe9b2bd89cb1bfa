/// <summary>
/// Pairs a Symbol value with its Huffman CodeLength for building decoding tables.
/// </summary>
internal struct HuffmanEntry
{
    public int Symbol;

    public int CodeLength;
}
