// Stand-in for the WiseSavePlayerPrefs SPrefs store (library not available here): kept in PlayerPrefs under keys of its own.
using UnityEngine;

namespace WiseSavePlayerPrefs
{
    public static class SPrefs
    {
        // Every key is stored under this prefix, so a key written through SPrefs is not seen
        // through PlayerPrefs under the same name, and the other way round.
        public const string KeyPrefix = "SPrefs.";

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(KeyPrefix + key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(KeyPrefix + key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(KeyPrefix + key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(KeyPrefix + key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(KeyPrefix + key, value);
        }
    }
}
