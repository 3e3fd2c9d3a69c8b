/*
 * LZF compression of byte arrays, as the save files use it. The stream is a series of chunks: a
 * control byte below 32 starts a run of control+1 literal bytes; above it, its top three bits hold
 * the match length minus 2 (7 means an extra length byte follows) and its low five bits with the
 * next byte the distance minus 1 back into the output (at most 8192).
 */
using System;
using System.IO;

public static class CLZF2
{
    const int HashLog = 14, MaxLiteral = 32, MaxOffset = 1 << 13, MaxMatch = (1 << 8) + (1 << 3);

    public static byte[] Compress(byte[] input)
    {
        MemoryStream output = new MemoryStream(input.Length + input.Length / MaxLiteral + 1);
        int[] table = new int[1 << HashLog];
        int i = 0, literalStart = 0;
        while (i + 2 < input.Length)
        {
            int h = (int)((uint)(input[i] << 16 | input[i + 1] << 8 | input[i + 2]) * 2654435761u >> (32 - HashLog));
            int candidate = table[h] - 1;
            table[h] = i + 1;
            int offset = i - candidate - 1;
            if (candidate >= 0 && offset < MaxOffset && input[candidate] == input[i] && input[candidate + 1] == input[i + 1] && input[candidate + 2] == input[i + 2])
            {
                int len = 3, max = Math.Min(MaxMatch, input.Length - i);
                while (len < max && input[candidate + len] == input[i + len]) len++;
                WriteLiterals(output, input, literalStart, i);
                int l = len - 2;
                if (l < 7) output.WriteByte((byte)(l << 5 | offset >> 8));
                else { output.WriteByte((byte)(7 << 5 | offset >> 8)); output.WriteByte((byte)(l - 7)); }
                output.WriteByte((byte)offset);
                i += len;
                literalStart = i;
            }
            else i++;
        }
        WriteLiterals(output, input, literalStart, input.Length);
        return output.ToArray();
    }

    static void WriteLiterals(MemoryStream output, byte[] input, int start, int end)
    {
        for (int run; start < end; start += run)
        {
            run = Math.Min(MaxLiteral, end - start);
            output.WriteByte((byte)(run - 1));
            output.Write(input, start, run);
        }
    }

    public static byte[] Decompress(byte[] input)
    {
        byte[] output = new byte[Math.Max(64, input.Length * 2)];
        int o = 0, i = 0;
        while (i < input.Length)
        {
            int ctrl = input[i++];
            int len = ctrl < MaxLiteral ? ctrl + 1 : (ctrl >> 5) + 2;
            if (ctrl >= MaxLiteral && len == 9) len += input[i++];
            if (o + len > output.Length) Array.Resize(ref output, Math.Max(output.Length * 2, o + len));
            if (ctrl < MaxLiteral)
            {
                if (i + len > input.Length) throw new InvalidDataException("CLZF2: literal run past the end");
                Buffer.BlockCopy(input, i, output, o, len);
                i += len;
                o += len;
                continue;
            }
            int from = o - ((ctrl & 31) << 8 | input[i++]) - 1;
            if (from < 0) throw new InvalidDataException("CLZF2: back reference before the start");
            for (int k = 0; k < len; k++) output[o++] = output[from + k];
        }
        Array.Resize(ref output, o);
        return output;
    }
}
