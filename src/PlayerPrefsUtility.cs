/*
 * Keeps whole dictionaries and lists in PlayerPrefs, each serialized with System.Text.Json to one
 * string under its key; a key never saved loads as a new empty collection, and each save is
 * written out at once.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class PlayerPrefsUtility
{
    public static Dictionary<K, V> LoadDict<K, V>(string key) {
        if(!PlayerPrefs.HasKey(key)) {
            return new Dictionary<K, V>();
        }
        // A key saved from a null collection holds "null" and loads as null, not empty.
        return JsonSerializer.Deserialize<Dictionary<K, V>>(PlayerPrefs.GetString(key));
    }

    public static void SaveDict<K, V>(string key, Dictionary<K, V> dict) {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(dict));
        PlayerPrefs.Save();
    }

    public static List<T> LoadList<T>(string key) {
        if(!PlayerPrefs.HasKey(key)) {
            return new List<T>();
        }
        return JsonSerializer.Deserialize<List<T>>(PlayerPrefs.GetString(key));
    }

    public static void SaveList<T>(string key, List<T> list) {
        PlayerPrefs.SetString(key, JsonSerializer.Serialize(list));
        PlayerPrefs.Save();
    }
}
