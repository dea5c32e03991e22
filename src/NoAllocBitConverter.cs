using System;

/// <summary>
/// BitConverter.GetBytes without allocating: each call fills and returns the calling thread's one
/// 8-byte buffer, in the machine's byte order as BitConverter.ToInt64/ToInt32/ToUInt32 read it back.
/// Only the first 8 (long) or 4 (int, uint) bytes are meaningful, and only until the next call.
/// </summary>
public static class NoAllocBitConverter
{
    [ThreadStatic] private static byte[] buffer;

    public static byte[] GetBytes(long value)
    {
        return Fill(unchecked((ulong)value), sizeof(long));
    }

    public static byte[] GetBytes(int value)
    {
        return Fill(unchecked((uint)value), sizeof(int));
    }

    public static byte[] GetBytes(uint value)
    {
        return Fill(value, sizeof(uint));
    }

    private static byte[] Fill(ulong bits, int size)
    {
        if (buffer == null)
        {
            buffer = new byte[8];
        }

        for (int i = 0; i < size; i++)
        {
            // Byte i holds bits 8i..8i+7 on a little-endian machine, the mirror order otherwise.
            int index = BitConverter.IsLittleEndian ? i : size - 1 - i;
            buffer[index] = (byte)(bits >> (8 * i));
        }
        return buffer;
    }
}
