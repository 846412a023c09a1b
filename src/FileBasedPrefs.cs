using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A small PlayerPrefs-like store kept in a JSON file under Application.persistentDataPath, so
/// its values outlive the app (the trial-video flags). Loaded on first use, written on each set.
/// </summary>
public static class FileBasedPrefs
{
    private const string FileName = "FileBasedPrefs.json";

    private static Dictionary<string, string> values;
    private static string loadedPath;

    public static void SetString(string key, string value)
    {
        Load()[key] = value;
        Save();
    }

    public static void SetInt(string key, int value)
    {
        Load()[key] = value.ToString();
        Save();
    }

    public static int GetInt(string key, int defaultValue)
    {
        string text;
        int value;
        if (Load().TryGetValue(key, out text) && int.TryParse(text, out value))
        {
            return value;
        }

        return defaultValue;
    }

    /// <summary>
    /// Reads the file again when the data folder has changed since the last read.
    /// </summary>
    private static Dictionary<string, string> Load()
    {
        string path = Path.Combine(Application.persistentDataPath, FileName);
        if (values == null || loadedPath != path)
        {
            loadedPath = path;
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : null;
            if (values == null)
            {
                values = new Dictionary<string, string>();
            }
        }

        return values;
    }

    private static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
        File.WriteAllText(loadedPath, JsonConvert.SerializeObject(values));
    }
}
