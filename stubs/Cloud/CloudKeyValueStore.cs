// Stand-in for the phone's cloud key-value store (iCloud): keeps strings in memory.
using System.Collections.Generic;

public static class CloudKeyValueStore
{
    static readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public static void SetString(string key, string value)
    {
        values[key] = value;
    }

    public static string GetString(string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : string.Empty;
    }
}
