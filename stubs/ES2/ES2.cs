// Stand-in for Easy Save 2's ES2 (a stand-in, not the library): a plain file store.
// An id is "file?option=value&...&tag=KEY". The file part is a path, relative ones under
// Application.persistentDataPath (an empty one is "default.es2"); each file holds its tags as a JSON object of
// strings. Options other than tag (encryption, password) are ignored: values are stored as plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
    private const string DefaultFileName = "default.es2";

    /// <summary>
    /// With a tag, whether the file holds that tag; without one, whether the file exists.
    /// </summary>
    public static bool Exists(string id)
    {
        string tag;
        string path = ParseId(id, out tag);
        if (!File.Exists(path))
        {
            return false;
        }
        return null == tag || ReadFile(path).ContainsKey(tag);
    }

    /// <summary>
    /// With a tag, removes that tag from the file; without one, deletes the file.
    /// </summary>
    public static void Delete(string id)
    {
        string tag;
        string path = ParseId(id, out tag);
        if (!File.Exists(path))
        {
            return;
        }
        if (null == tag)
        {
            File.Delete(path);
            return;
        }
        Dictionary<string, string> entries = ReadFile(path);
        if (entries.Remove(tag))
        {
            WriteFile(path, entries);
        }
    }

    public static T Load<T>(string id)
    {
        string tag;
        string path = ParseId(id, out tag);
        string text;
        if (!File.Exists(path) || !ReadFile(path).TryGetValue(tag ?? string.Empty, out text))
        {
            throw new InvalidOperationException("ES2: no data for \"" + id + "\"");
        }
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void Save<T>(T param, string id)
    {
        string tag;
        string path = ParseId(id, out tag);
        Dictionary<string, string> entries = File.Exists(path) ? ReadFile(path) : new Dictionary<string, string>();
        entries[tag ?? string.Empty] = Convert.ToString(param, CultureInfo.InvariantCulture);
        WriteFile(path, entries);
    }

    private static string ParseId(string id, out string tag)
    {
        tag = null;
        string file = id ?? string.Empty;
        int query = file.IndexOf('?');
        if (query >= 0)
        {
            foreach (string option in file.Substring(query + 1).Split('&'))
            {
                if (option.StartsWith("tag=", StringComparison.Ordinal))
                {
                    tag = option.Substring(4);
                }
            }
            file = file.Substring(0, query);
        }
        if (0 == file.Length)
        {
            file = DefaultFileName;
        }
        return Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
    }

    private static Dictionary<string, string> ReadFile(string path)
    {
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
    }

    private static void WriteFile(string path, Dictionary<string, string> entries)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, JsonSerializer.Serialize(entries));
    }
}
