/*
 * Converts values to indented JSON text and back with Newtonsoft.Json, either in memory or through
 * a file at a given path. Every call shares one settings object, created lazily on first use, with
 * TypeNameHandling.Auto: a .NET type name is written only where an object's runtime type differs
 * from its declared type, so derived objects round-trip. The load methods return object, so
 * callers cast the result to T.
 */
using Newtonsoft.Json;
using System.IO;

/// <summary>
/// Helper class to serialise and deserialise JSON data
/// </summary>
public static class JsonSerialisationHelper
{
    static JsonSerializerSettings _settings;
    static JsonSerializerSettings Settings
    {
        get
        {
            if (_settings == null)
                CreateSettings();

            return _settings;
        }
    }

    static void CreateSettings()
    {
        _settings = new JsonSerializerSettings();
        _settings.TypeNameHandling = TypeNameHandling.Auto;
        _settings.Formatting = Formatting.Indented;
    }

    public static void Save<T>(string path, T obj)
    {
        string payload = ConvertToJson<T>(obj);

        File.WriteAllText(path, payload);
    }

    public static string ConvertToJson<T>(T obj)
    {
        // Passing typeof(T) makes T the declared root type, so if obj is a subclass of T the root
        // also gets a type name under Auto handling.
        return JsonConvert.SerializeObject(obj, typeof(T), Settings);
    }

    public static object LoadFromFile<T>(string path)
    {
        string payload = File.ReadAllText(path);

        return LoadFromString<T>(payload);
    }

    public static object LoadFromString<T>(string payload)
    {
        return JsonConvert.DeserializeObject(payload, typeof(T), Settings);
    }
}
