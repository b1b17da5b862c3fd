// Stand-in for the engine's PlayerPrefs: kept in a file outside the repository (FilePath), so
// settings outlive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string _filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "RalraNix", "prefs.txt");
        private static Dictionary<string, string> _values;

        public static string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                _values = null;
            }
        }

        private static Dictionary<string, string> Values => _values ??= File.Exists(_filePath)
            ? File.ReadAllLines(_filePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);

        /// <summary>
        /// Only Save writes the file; Unity also writes PlayerPrefs when the application quits, but
        /// here values set without Save are lost when the process ends.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllLines(_filePath, Values.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
