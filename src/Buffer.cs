/*
 * BufferReader and BufferWriter put chainable typed reads and writes over an in-memory stream,
 * using the little-endian layout of BinaryReader and BinaryWriter. The reader wraps a caller's
 * byte array, or a slice of it, without copying, and RemainBytes reports how many bytes are left
 * to read. The writer starts on an empty, growable stream, and Clear rewinds it so the same object
 * can serialize another message.
 */
using System.IO;

public sealed class BufferReader : BinaryReader
{
    /// <summary>
    /// The last argument makes the stream's buffer publicly visible, which lets the Buffer property
    /// call GetBuffer without an UnauthorizedAccessException.
    /// </summary>
    public BufferReader(byte[] data) : base(new MemoryStream(data, 0, data.Length, true, true))
    {
    }
    /// <summary>
    /// Position 0 of this reader maps to data[index], and reads past index + count throw
    /// EndOfStreamException even when the array is longer.
    /// </summary>
    public BufferReader(byte[] data, int index, int count) : base(new MemoryStream(data, index, count, true, true))
    {
    }
    /// <summary>
    /// GetBuffer returns the whole backing array, not just the readable bytes, and for a stream
    /// built over a slice that is the caller's whole array.
    /// </summary>
    public byte[] Buffer
    {
        get { return ((MemoryStream)BaseStream).GetBuffer(); }
    }
    public int RemainBytes
    {
        // Example: with a slice of count 10 and 4 bytes already read, Length is 10 and Position is
        // 4, so 6 is returned.
        get { return (int)(BaseStream.Length - BaseStream.Position); }
    }
    /// <summary>
    /// Each Read overload returns this, so r.Read(ref a).Read(ref b) reads a and then b in call
    /// order.
    /// </summary>
    public BufferReader Read(ref sbyte value)
    {
        value = ReadSByte();
        return this;
    }
    public BufferReader Read(ref byte value)
    {
        value = ReadByte();
        return this;
    }
    public BufferReader Read(ref short value)
    {
        value = ReadInt16();
        return this;
    }
    public BufferReader Read(ref ushort value)
    {
        value = ReadUInt16();
        return this;	
    }
    public BufferReader Read(ref int value)
    {
        value = ReadInt32();
        return this;
    }
    public BufferReader Read(ref uint value)
    {
        value = ReadUInt32();
        return this;
    }
    public BufferReader Read(ref long value)
    {
        value = ReadInt64();
        return this;
    }
    public BufferReader Read(ref ulong value)
    {
        value = ReadUInt64();
        return this;
    }
    public BufferReader Read(ref float value)
    {
        value = ReadSingle();
        return this;
    }
    public BufferReader Read(ref double value)
    {
        value = ReadDouble();
        return this;
    }
    public BufferReader Read(ref byte[] value, int count)
    {
        // ReadBytes returns fewer than count bytes, rather than throwing, when the stream ends
        // early.
        value = ReadBytes(count);
        return this;
    }
}

public sealed class BufferWriter : BinaryWriter
{
    public BufferWriter() : base(new MemoryStream())
    {
    }
    public BufferWriter(int count) : base(new MemoryStream(count))
    {
    }
    /// <summary>
    /// The returned array is the stream's capacity, not its length, so only the first
    /// BaseStream.Length bytes were written.
    /// </summary>
    public byte[] Buffer
    {
        get { return ((MemoryStream)BaseStream).GetBuffer(); }
    }
    public BufferWriter Write(sbyte value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(byte value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(short value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(ushort value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(int value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(uint value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(long value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(ulong value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(float value)
    {
        base.Write(value);
        return this;
    }
    public BufferWriter Write(double value)
    {
        base.Write(value);
        return this;
    }
    /// <summary>
    /// The bytes are written raw with no length prefix, so the reader has to know the count to pass
    /// to Read(ref byte[], int).
    /// </summary>
    public BufferWriter Write(byte[] value)
    {
        base.Write(value);
        return this;	
    }
    /// <summary>
    /// SetLength(0) does not shrink the capacity, so the array stays allocated and later writes
    /// start again at offset 0.
    /// </summary>
    public void Clear()
    {
        base.BaseStream.Position = 0;
        base.BaseStream.SetLength(0);
    }
}
