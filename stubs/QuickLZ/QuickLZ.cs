// Stand-in for the QuickLZ compression library (static class QuickLZ: compress(byte[], level),
// decompress(byte[])), written from its callers in CalvoVia.Functions.CompressAndSerializer.
// A small LZ77 compressor of its own: what compress writes, decompress restores.
using System;

/// <summary>
/// Compresses and decompresses byte arrays. A compressed block starts with a 9-byte header:
/// flags (bit 0 set when the body is compressed, bits 2-3 the level), the block size and the
/// original size, both little-endian Int32. An uncompressible input is stored as it is.
/// Compressed body: a token below 0x80 is followed by token+1 literal bytes; a token from 0x80
/// copies (token &amp; 0x7F) + 3 bytes from the 16-bit distance that follows it.
/// </summary>
public static class QuickLZ
{
    private const int HeaderSize = 9;
    private const int MinMatch = 3;
    private const int MaxMatch = 0x7F + MinMatch;
    private const int MaxLiterals = 0x80;
    private const int MaxDistance = 0xFFFF;
    private const int HashBits = 14;

    /// <summary>
    /// Compresses source. Level 1 tries one earlier position per hash, level 3 searches up to
    /// 16 earlier positions for a longer match.
    /// </summary>
    public static byte[] compress(byte[] source, int level)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }
        if (level != 1 && level != 3)
        {
            throw new ArgumentException("QuickLZ level must be 1 or 3.", nameof(level));
        }
        int depth = level == 1 ? 1 : 16;
        byte[] dst = new byte[HeaderSize + source.Length + source.Length / MaxLiterals + 1];
        int op = HeaderSize;
        int[] head = new int[1 << HashBits];
        int[] prev = new int[source.Length];
        for (int i = 0; i < head.Length; i++)
        {
            head[i] = -1;
        }
        int ip = 0;
        int literalStart = 0;
        bool fits = true;
        while (ip + MinMatch <= source.Length)
        {
            int h = Hash(source, ip);
            int bestLength = 0;
            int bestDistance = 0;
            int candidate = head[h];
            for (int tries = 0; candidate >= 0 && tries < depth && ip - candidate <= MaxDistance; tries++)
            {
                int length = 0;
                int maxLength = Math.Min(MaxMatch, source.Length - ip);
                while (length < maxLength && source[candidate + length] == source[ip + length])
                {
                    length++;
                }
                if (length > bestLength)
                {
                    bestLength = length;
                    bestDistance = ip - candidate;
                }
                candidate = prev[candidate];
            }
            prev[ip] = head[h];
            head[h] = ip;
            if (bestLength < MinMatch)
            {
                ip++;
                continue;
            }
            if (!WriteLiterals(source, literalStart, ip - literalStart, dst, ref op) || op + 3 > dst.Length)
            {
                fits = false;
                break;
            }
            // This match token and its two-byte distance are this stub's own encoding. The QuickLZ
            // library groups literals and matches under 32-bit control words, so a compressed body
            // written by one cannot be decoded by the other.
            dst[op++] = (byte)(0x80 | (bestLength - MinMatch));
            dst[op++] = (byte)bestDistance;
            dst[op++] = (byte)(bestDistance >> 8);
            for (int k = ip + 1; k < ip + bestLength && k + MinMatch <= source.Length; k++)
            {
                int hk = Hash(source, k);
                prev[k] = head[hk];
                head[hk] = k;
            }
            ip += bestLength;
            literalStart = ip;
        }
        if (fits)
        {
            fits = WriteLiterals(source, literalStart, source.Length - literalStart, dst, ref op);
        }
        if (!fits || op >= HeaderSize + source.Length)
        {
            byte[] stored = new byte[HeaderSize + source.Length];
            WriteHeader(stored, false, level, stored.Length, source.Length);
            Buffer.BlockCopy(source, 0, stored, HeaderSize, source.Length);
            return stored;
        }
        byte[] result = new byte[op];
        Buffer.BlockCopy(dst, 0, result, 0, op);
        WriteHeader(result, true, level, op, source.Length);
        return result;
    }

    /// <summary>
    /// Restores what compress wrote. Throws on a block that is not one.
    /// </summary>
    public static byte[] decompress(byte[] source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }
        // Only the 9-byte header is accepted here. The QuickLZ library also writes 3-byte headers
        // for small blocks and tells the two apart by flag bit 1, so this stub rejects such
        // blocks.
        if (source.Length < HeaderSize || ReadInt(source, 1) != source.Length)
        {
            throw new FormatException("Not a QuickLZ block.");
        }
        int size = ReadInt(source, 5);
        if (size < 0)
        {
            throw new FormatException("Not a QuickLZ block.");
        }
        byte[] dst = new byte[size];
        if ((source[0] & 1) == 0)
        {
            if (source.Length - HeaderSize != size)
            {
                throw new FormatException("Not a QuickLZ block.");
            }
            Buffer.BlockCopy(source, HeaderSize, dst, 0, size);
            return dst;
        }
        int ip = HeaderSize;
        int op = 0;
        while (ip < source.Length)
        {
            int token = source[ip++];
            if (token < 0x80)
            {
                int count = token + 1;
                if (ip + count > source.Length || op + count > size)
                {
                    throw new FormatException("Corrupt QuickLZ block.");
                }
                Buffer.BlockCopy(source, ip, dst, op, count);
                ip += count;
                op += count;
            }
            else
            {
                int length = (token & 0x7F) + MinMatch;
                if (ip + 2 > source.Length)
                {
                    throw new FormatException("Corrupt QuickLZ block.");
                }
                int distance = source[ip] | (source[ip + 1] << 8);
                ip += 2;
                if (distance == 0 || distance > op || op + length > size)
                {
                    throw new FormatException("Corrupt QuickLZ block.");
                }
                for (int k = 0; k < length; k++, op++)
                {
                    dst[op] = dst[op - distance];
                }
            }
        }
        if (op != size)
        {
            throw new FormatException("Corrupt QuickLZ block.");
        }
        return dst;
    }

    private static int Hash(byte[] data, int pos)
    {
        int v = data[pos] | (data[pos + 1] << 8) | (data[pos + 2] << 16);
        return (int)(((uint)v * 2654435761u) >> (32 - HashBits));
    }

    private static bool WriteLiterals(byte[] source, int start, int count, byte[] dst, ref int op)
    {
        while (count > 0)
        {
            int run = Math.Min(count, MaxLiterals);
            if (op + 1 + run > dst.Length)
            {
                return false;
            }
            dst[op++] = (byte)(run - 1);
            Buffer.BlockCopy(source, start, dst, op, run);
            op += run;
            start += run;
            count -= run;
        }
        return true;
    }

    private static void WriteHeader(byte[] block, bool compressed, int level, int blockSize, int size)
    {
        // Only bit 0 and the level bits are set. The QuickLZ library also sets bit 1 to mark the
        // 9-byte header, and sets bit 6, so this flag byte differs from the library's.
        block[0] = (byte)((compressed ? 1 : 0) | ((level & 3) << 2));
        WriteInt(block, 1, blockSize);
        WriteInt(block, 5, size);
    }

    private static void WriteInt(byte[] block, int pos, int value)
    {
        block[pos] = (byte)value;
        block[pos + 1] = (byte)(value >> 8);
        block[pos + 2] = (byte)(value >> 16);
        block[pos + 3] = (byte)(value >> 24);
    }

    private static int ReadInt(byte[] block, int pos)
    {
        return block[pos] | (block[pos + 1] << 8) | (block[pos + 2] << 16) | (block[pos + 3] << 24);
    }
}
