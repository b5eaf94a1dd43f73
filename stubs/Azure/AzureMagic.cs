// Stands in for the maker's AzureMagic: save-data tamper protection (reversible scramble, hash, hash file).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class AzureMagic
{
    const string FileName = "magic.dat";

    public static string MagicASCIIString(string text, int key, bool positional) { return Shift(text, key, positional, 1); }

    public static string RevertMagicASCII(string text, int key, bool positional) { return Shift(text, key, positional, -1); }

    // Rotates each printable ASCII char by a key-derived amount, also by its position when positional.
    static string Shift(string text, int key, bool positional, int sign)
    {
        char[] c = text.ToCharArray();
        for (int i = 0; i < c.Length; i++)
        {
            if (c[i] < ' ' || c[i] > '~') continue;
            int amount = (7 + key * 13 + (positional ? i * 5 : 0)) % 95;
            c[i] = (char)(' ' + ((c[i] - ' ' + sign * amount) % 95 + 95) % 95);
        }
        return new string(c);
    }

    public static string GetHash(string text)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static void CreateMagicFiles(string hash)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), hash);
    }

    public static void DeleteMagicFiles()
    {
        string path = Path.Combine(Application.persistentDataPath, FileName);
        if (File.Exists(path)) File.Delete(path);
    }
}
