/*
 * The game's symmetric encryption of its data, locale and save files: AES-256-CBC keyed from the
 * caller's password through PBKDF2 (SHA-256, fixed salt). Each message starts with its random IV.
 * The string forms carry the same bytes as Base64.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncDec
{
    public static string password_stored = "SAVE_ENCRYPTION_PASSWORD_PLACEHOLDER";

    static readonly byte[] salt = Encoding.ASCII.GetBytes("EncDec.salt.v1");
    static readonly Dictionary<string, byte[]> keys = new Dictionary<string, byte[]>();

    static byte[] Key(string pw)
    {
        lock (keys)
        {
            if (!keys.TryGetValue(pw ?? "", out byte[] key))
                keys[pw ?? ""] = key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(pw ?? ""), salt, 10000, HashAlgorithmName.SHA256, 32);
            return key;
        }
    }

    public static byte[] Encrypt(string text, string pw)
    {
        using Aes aes = Aes.Create();
        aes.Key = Key(pw);
        aes.GenerateIV();
        byte[] body = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? ""), aes.IV);
        byte[] result = new byte[aes.IV.Length + body.Length];
        aes.IV.CopyTo(result, 0);
        body.CopyTo(result, aes.IV.Length);
        return result;
    }

    public static string Decrypt(byte[] data, string pw)
    {
        if (data == null || data.Length < 16 || data.Length % 16 != 0)
            throw new CryptographicException("EncDec: data is not an encrypted message");
        using Aes aes = Aes.Create();
        aes.Key = Key(pw);
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }

    public static string EncryptString(string text, string pw)
    {
        return Convert.ToBase64String(Encrypt(text, pw));
    }

    // Empty text stays empty; text that does not decrypt with pw throws when throwOnError is set,
    // else it is logged and read as empty.
    public static string DecryptString(string text, string pw, bool throwOnError)
    {
        if (string.IsNullOrWhiteSpace(text))
            return string.Empty;
        try
        {
            return Decrypt(Convert.FromBase64String(text.Trim()), pw);
        }
        catch (Exception e) when (!throwOnError && (e is FormatException || e is CryptographicException))
        {
            Debug.LogError("EncDec: " + e.Message);
            return string.Empty;
        }
    }
}
