// Replacement for Easy Save 2 (ES2): values saved as JSON in files under one folder. A key is
// "file" or "file?tag=name"; a file holds any number of tags. Loading a missing key throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

public static class ES2
{
	const string DefaultTag = "";
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, IncludeFields = true };
	static readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
	static string folder = Path.Combine(Environment.CurrentDirectory, "SaveData");

	/// <summary>
	/// Not Easy Save's API: the folder that holds the saved files, set by the host.
	/// </summary>
	public static string Folder
	{
		get { return folder; }
		set
		{
			folder = value;
			files.Clear();
		}
	}

	public static void Save<T>(T value, string key)
	{
		(string file, string tag) = Split(key);
		Dictionary<string, string> tags = Read(file) ?? new Dictionary<string, string>();
		tags[tag] = JsonSerializer.Serialize(value, options);
		Write(file, tags);
	}

	public static T Load<T>(string key)
	{
		(string file, string tag) = Split(key);
		Dictionary<string, string> tags = Read(file);
		if (tags == null || !tags.TryGetValue(tag, out string json)) throw new InvalidOperationException("ES2: no data saved under " + key);
		return JsonSerializer.Deserialize<T>(json, options);
	}

	public static List<T> LoadList<T>(string key) => Load<List<T>>(key);

	public static T[] LoadArray<T>(string key) => Load<T[]>(key);

	public static bool Exists(string key)
	{
		(string file, string tag) = Split(key);
		Dictionary<string, string> tags = Read(file);
		return tags != null && (!key.Contains("?tag=") ? tags.Count > 0 : tags.ContainsKey(tag));
	}

	/// <summary>
	/// A file key removes the file with all its tags; a tag key removes that tag.
	/// </summary>
	public static void Delete(string key)
	{
		(string file, string tag) = Split(key);
		Dictionary<string, string> tags = Read(file);
		if (tags == null) return;
		if (key.Contains("?tag=")) tags.Remove(tag); else tags.Clear();
		Write(file, tags);
	}

	static (string file, string tag) Split(string key)
	{
		int at = key.IndexOf("?tag=", StringComparison.Ordinal);
		return at < 0 ? (key, DefaultTag) : (key.Substring(0, at), key.Substring(at + 5));
	}

	static string PathOf(string file) => Path.Combine(folder, Uri.EscapeDataString(file) + ".json");

	static Dictionary<string, string> Read(string file)
	{
		if (!files.TryGetValue(file, out Dictionary<string, string> tags) && File.Exists(PathOf(file)))
			files[file] = tags = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PathOf(file)));
		return tags;
	}

	static void Write(string file, Dictionary<string, string> tags)
	{
		Directory.CreateDirectory(folder);
		if (tags.Count == 0)
		{
			files.Remove(file);
			File.Delete(PathOf(file));
			return;
		}
		files[file] = tags;
		File.WriteAllText(PathOf(file), JsonSerializer.Serialize(tags));
	}
}
