/*
 * Reads and writes single strings in PlayerPrefs: a key never saved gives the caller's default,
 * and each write is saved at once.
 */
using UnityEngine;

public static class RedPointData
{
    public static string LoadString(string key, string defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        return PlayerPrefs.GetString(key);
    }

    public static void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
