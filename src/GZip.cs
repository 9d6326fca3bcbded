using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// The level file's encoding: each block is text, scrambled by Encrypt and gzipped by Compress;
/// Decompress and Decrypt read it back.
/// </summary>
public static class GZip
{
    private static readonly byte[] key = Encoding.ASCII.GetBytes("lane-level");

    public static byte[] Encrypt(string text)
    {
        return Scramble(Encoding.UTF8.GetBytes(text));
    }

    public static string Decrypt(byte[] data)
    {
        return Encoding.UTF8.GetString(Scramble(data));
    }

    public static byte[] Compress(byte[] data)
    {
        using (MemoryStream output = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }
    }

    public static byte[] Decompress(byte[] data)
    {
        using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }

    // XOR with a repeating key, so the same call undoes it.
    private static byte[] Scramble(byte[] data)
    {
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
            result[i] = (byte)(data[i] ^ key[i % key.Length]);
        return result;
    }
}
