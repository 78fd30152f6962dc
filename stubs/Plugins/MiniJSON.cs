// Stand-in for the MiniJSON file bundled with the Prime31 Android plugins (the old lower-case
// API: MiniJSON.jsonDecode / MiniJSON.jsonEncode). Parsing and writing are done by
// System.Text.Json; this file only converts between its types and the old collections.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	/// <summary>
	/// Parses a JSON string: arrays become ArrayList, objects Hashtable, numbers double, plus
	/// string, bool and null. Returns null when the text is not valid JSON.
	/// </summary>
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	/// <summary>
	/// Writes IDictionary (as an object, keys by ToString), IList, string, numbers, bool and null
	/// as compact JSON. Returns null when a value of any other type is met.
	/// </summary>
	public static string jsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
		{
			if (!Write(writer, json))
				return null;
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = ToObject(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static bool Write(Utf8JsonWriter w, object value)
	{
		switch (value)
		{
			case null: w.WriteNullValue(); return true;
			case string s: w.WriteStringValue(s); return true;
			case bool b: w.WriteBooleanValue(b); return true;
			case double d: if (double.IsFinite(d)) w.WriteNumberValue(d); else w.WriteNullValue(); return true;
			case float f: if (float.IsFinite(f)) w.WriteNumberValue(f); else w.WriteNullValue(); return true;
			case decimal m: w.WriteNumberValue(m); return true;
			case ulong u: w.WriteNumberValue(u); return true;
			case sbyte or byte or short or ushort or int or uint or long:
				w.WriteNumberValue(Convert.ToInt64(value)); return true;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(entry.Key.ToString());
					if (!Write(w, entry.Value)) return false;
				}
				w.WriteEndObject();
				return true;
			case IList list:
				w.WriteStartArray();
				foreach (object item in list)
					if (!Write(w, item)) return false;
				w.WriteEndArray();
				return true;
			default: return false;
		}
	}
}
