// Stand-in for SimpleJSON: JSON.Parse gives a JSONNode tree; a missing key or index gives a node that equals null
// (and can be indexed further); ToString() is JSON text (strings quoted), the implicit string is the value.
// Parsing is handed on to System.Text.Json. Not the real library.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			try
			{
				using var doc = JsonDocument.Parse(text ?? "");
				return JSONNode.From(doc.RootElement);
			}
			catch (JsonException)
			{
				return JSONNode.Missing;
			}
		}
	}

	public class JSONNode
	{
		internal static readonly JSONNode Missing = new JSONNode(JsonValueKind.Undefined, "");

		readonly JsonValueKind kind;
		readonly string text;
		readonly List<JSONNode> items = new List<JSONNode>();
		readonly Dictionary<string, JSONNode> fields = new Dictionary<string, JSONNode>();

		JSONNode(JsonValueKind kind, string text)
		{
			this.kind = kind;
			this.text = text;
		}

		internal static JSONNode From(JsonElement e)
		{
			var n = new JSONNode(e.ValueKind, e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
			if (e.ValueKind == JsonValueKind.Object)
				foreach (var p in e.EnumerateObject())
					n.fields[p.Name] = From(p.Value);
			else if (e.ValueKind == JsonValueKind.Array)
				foreach (var i in e.EnumerateArray())
					n.items.Add(From(i));
			return n;
		}

		bool IsNull => kind == JsonValueKind.Undefined || kind == JsonValueKind.Null;

		/// <summary>
		/// The indexers are read-only here, unlike SimpleJSON, whose nodes also take assignment
		/// through them, as in node["key"] = value.
		/// </summary>
		public JSONNode this[string key] => key != null && fields.TryGetValue(key, out var n) ? n : Missing;
		public JSONNode this[int index] => index >= 0 && index < items.Count ? items[index] : Missing;
		public int Count => kind == JsonValueKind.Object ? fields.Count : items.Count;

		public string Value => kind switch
		{
			JsonValueKind.String or JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => text,
			_ => "",
		};

		public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (int)v : 0;

		public bool AsBool => bool.TryParse(Value, out var b) ? b
			: double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v != 0 : false;

		public override string ToString()
		{
			switch (kind)
			{
				case JsonValueKind.Undefined: return "";
				case JsonValueKind.String: return Quote(text);
				case JsonValueKind.Array: return "[" + string.Join(",", items.ConvertAll(i => i.ToString())) + "]";
				case JsonValueKind.Object:
					var parts = new List<string>();
					foreach (var p in fields)
						parts.Add(Quote(p.Key) + ":" + p.Value.ToString());
					return "{" + string.Join(",", parts) + "}";
				default: return text;
			}
		}

		static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
				sb.Append(c switch
				{
					'"' => "\\\"",
					'\\' => "\\\\",
					'\n' => "\\n",
					'\r' => "\\r",
					'\t' => "\\t",
					< ' ' => "\\u" + ((int)c).ToString("x4"),
					_ => c.ToString(),
				});
			return sb.Append('"').ToString();
		}

		public static implicit operator string(JSONNode n) => n == null ? null : n.Value;
		public static bool operator ==(JSONNode a, object b) => b is null ? a is null || a.IsNull : ReferenceEquals(a, b);
		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => this == obj;
		public override int GetHashCode() => base.GetHashCode();
	}
}
