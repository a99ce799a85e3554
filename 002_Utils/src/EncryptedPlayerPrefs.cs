using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Typed values kept in PlayerPrefs. Keys are stored as their MD5 and values AES-encrypted, so neither
/// stands in the prefs as plain text. Every value is kept as encrypted text; the typed getters parse it.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private static readonly byte[] m_cipherKey = MD5.HashData(Encoding.UTF8.GetBytes("EncryptedPlayerPrefs"));

    public static bool hasKey(string key)
    {
        return PlayerPrefs.HasKey(Utils.Cryptography.md5(key));
    }

    public static void deleteKey(string key)
    {
        PlayerPrefs.DeleteKey(Utils.Cryptography.md5(key));
    }

    public static int getInt(string key, int defaultValue = 0)
    {
        return hasKey(key) ? int.Parse(getString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void setInt(string key, int value)
    {
        setString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static float getFloat(string key, float defaultValue = 0f)
    {
        return hasKey(key) ? float.Parse(getString(key), CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void setFloat(string key, float value)
    {
        // "R" keeps every bit of the float, so the value read back is the one written.
        setString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static string getString(string key, string defaultValue = "")
    {
        if (!hasKey(key))
        {
            return defaultValue;
        }

        // Stored layout: base64 of a random IV followed by the ciphertext.
        byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(Utils.Cryptography.md5(key)));
        using (Aes aes = Aes.Create())
        {
            aes.Key = m_cipherKey;
            byte[] iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv));
        }
    }

    public static void setString(string key, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = m_cipherKey;
            aes.GenerateIV();
            byte[] cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            byte[] data = new byte[aes.IV.Length + cipherText.Length];
            aes.IV.CopyTo(data, 0);
            cipherText.CopyTo(data, aes.IV.Length);
            PlayerPrefs.SetString(Utils.Cryptography.md5(key), Convert.ToBase64String(data));
        }
    }
}
