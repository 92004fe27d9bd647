// Replacement for Easy Save 2 (ES2), written from its callers: values kept by key in one JSON file
// under Application.persistentDataPath, so that they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    static string FilePath => Path.Combine(Application.persistentDataPath, "save.json");

    static JsonObject Read() =>
        File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();

    static void Write(string key, JsonNode value)
    {
        var all = Read();
        all[key] = value;
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, all.ToJsonString());
    }

    public static bool Exists(string key) => Read().ContainsKey(key);

    public static void Save<T>(T data, string key) => Write(key, JsonSerializer.SerializeToNode(data, options));

    public static void Save<T>(List<T> data, string key) => Write(key, JsonSerializer.SerializeToNode(data, options));

    public static T Load<T>(string key) => Read()[key].Deserialize<T>(options);

    public static List<T> LoadList<T>(string key) => Read()[key].Deserialize<List<T>>(options);
}
