// Replacement for the Anti-Cheat Toolkit's ObscuredPrefs: each value is kept in PlayerPrefs encrypted with the
// crypto key, beside the device id and a keyed hash. A value changed outside the game raises
// onAlterationDetected, one saved on another device onPossibleForeignSavesDetected (each once a session).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static string cryptoKey = "e806f6";
        static bool alterationReported, foreignReported;
        public static event Action onAlterationDetected;
        public static event Action onPossibleForeignSavesDetected;

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.Parse(GetString(key, defaultValue.ToString()));
        }

        public static void SetString(string key, string value)
        {
            string cipher = Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value + "|" + SystemInfo.deviceUniqueIdentifier)));
            PlayerPrefs.SetString(key, cipher + ":" + Hash(key + cipher));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string[] saved = PlayerPrefs.GetString(key).Split(':');
            if (saved[0].Length == 0)
                return defaultValue;
            if (saved.Length != 2 || saved[1] != Hash(key + saved[0]))
            {
                if (!alterationReported && onAlterationDetected != null)
                {
                    alterationReported = true;
                    onAlterationDetected();
                }
                return defaultValue;
            }
            string plain = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(saved[0])));
            int device = plain.LastIndexOf('|');
            if (plain.Substring(device + 1) != SystemInfo.deviceUniqueIdentifier && !foreignReported && onPossibleForeignSavesDetected != null)
            {
                foreignReported = true;
                onPossibleForeignSavesDetected();
            }
            return plain.Substring(0, device);
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        static byte[] Xor(byte[] data)
        {
            byte[] key = Encoding.UTF8.GetBytes(cryptoKey);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= key[i % key.Length];
            return data;
        }

        static string Hash(string text)
        {
            return Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(cryptoKey), Encoding.UTF8.GetBytes(text)), 0, 8);
        }
    }
}
