// Stand-in for the ES2 save plug-in: "file?tag=T" paths, one JSON file per file name in
// Application.persistentDataPath, each holding its tags.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	private static void Split(string path, out string file, out string tag)
	{
		int query = path.IndexOf("?tag=");
		file = Path.Combine(Application.persistentDataPath, (query < 0 ? path : path.Substring(0, query)) + ".json");
		tag = query < 0 ? null : path.Substring(query + 5);
	}

	private static JsonObject Read(string file)
	{
		return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
	}

	/// <summary>
	/// Whether the file exists, or, with a tag, whether the file holds it.
	/// </summary>
	public static bool Exists(string path)
	{
		Split(path, out string file, out string tag);
		return tag == null ? File.Exists(file) : Read(file).ContainsKey(tag);
	}

	public static void Save<T>(T data, string path)
	{
		Split(path, out string file, out string tag);
		JsonObject saved = Read(file);
		saved[tag] = JsonSerializer.SerializeToNode(data, options);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, saved.ToJsonString(options));
	}

	/// <summary>
	/// Throws when the tag was never saved.
	/// </summary>
	public static T Load<T>(string path)
	{
		Split(path, out string file, out string tag);
		JsonNode node = Read(file)[tag];
		if (node == null)
		{
			throw new KeyNotFoundException("nothing saved at " + path);
		}
		return node.Deserialize<T>(options);
	}

	public static List<T> LoadList<T>(string path)
	{
		return Load<List<T>>(path);
	}

	/// <summary>
	/// Deletes the whole file that the path names.
	/// </summary>
	public static void Delete(string path)
	{
		Split(path, out string file, out string tag);
		File.Delete(file);
	}
}
