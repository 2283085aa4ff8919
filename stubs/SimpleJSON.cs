// Stand-ins for the SimpleJSON and Boomlagoon.JSON parsers, handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement element_;

		internal JSONNode(JsonElement element) { element_ = element; }

		public JSONNode this[int index]
		{
			get { return new JSONNode(element_.ValueKind == JsonValueKind.Array && index < element_.GetArrayLength() ? element_[index] : default); }
		}

		public JSONNode this[string key]
		{
			get { return new JSONNode(element_.ValueKind == JsonValueKind.Object && element_.TryGetProperty(key, out var value) ? value : default); }
		}

		public int Count
		{
			get
			{
				return element_.ValueKind == JsonValueKind.Array ? element_.GetArrayLength()
					: element_.ValueKind == JsonValueKind.Object ? element_.EnumerateObject().Count() : 0;
			}
		}

		// A string gives its text, a number or boolean its JSON text, anything else an empty string.
		public string Value
		{
			get
			{
				switch (element_.ValueKind)
				{
					case JsonValueKind.String: return element_.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False: return element_.GetRawText();
					default: return string.Empty;
				}
			}
		}

		public static implicit operator string(JSONNode node) { return node.Value; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string json) { return new JSONNode(JsonDocument.Parse(json).RootElement); }
	}
}

namespace Boomlagoon.JSON
{
	public class JSONObject
	{
		readonly SimpleJSON.JSONNode node_;

		internal JSONObject(SimpleJSON.JSONNode node) { node_ = node; }

		/// <summary>
		/// Malformed text throws JsonException here, where Boomlagoon's parser logs an error and
		/// returns null.
		/// </summary>
		public static JSONObject Parse(string json) { return new JSONObject(SimpleJSON.JSON.Parse(json)); }

		public JSONArray GetArray(string key) { return new JSONArray(node_[key]); }

		public string GetString(string key) { return node_[key].Value; }
	}

	public class JSONArray
	{
		readonly SimpleJSON.JSONNode node_;

		internal JSONArray(SimpleJSON.JSONNode node) { node_ = node; }

		public int Length { get { return node_.Count; } }

		public JSONValue this[int index] { get { return new JSONValue { Obj = new JSONObject(node_[index]) }; } }
	}

	public class JSONValue
	{
		public JSONObject Obj { get; internal set; }
	}
}
