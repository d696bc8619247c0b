// Stand-in for MiniJSON (MiniJSON.Json and Facebook.MiniJSON.Json): Serialize dictionaries, lists, strings, numbers,
// bools and null (any other value as its ToString() string); Deserialize to Dictionary<string, object>,
// List<object>, string, long/double, bool, null. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using var doc = JsonDocument.Parse(json);
				return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject())
						d[p.Name] = ToObject(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var i in e.EnumerateArray())
						l.Add(ToObject(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out var n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object v)
		{
			switch (v)
			{
				case null: sb.Append("null"); break;
				case string s: Quote(sb, s); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case IDictionary d:
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry e in d)
					{
						if (!first)
							sb.Append(',');
						first = false;
						Quote(sb, e.Key.ToString());
						sb.Append(':');
						Write(sb, e.Value);
					}
					sb.Append('}');
					break;
				case IList l:
					sb.Append('[');
					for (int i = 0; i < l.Count; i++)
					{
						if (i > 0)
							sb.Append(',');
						Write(sb, l[i]);
					}
					sb.Append(']');
					break;
				case char c: Quote(sb, c.ToString()); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case sbyte or byte or short or ushort or int or uint or long or ulong or decimal:
					sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
					break;
				default: Quote(sb, v.ToString()); break;
			}
		}

		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) => global::MiniJSON.Json.Deserialize(json);
		public static string Serialize(object obj) => global::MiniJSON.Json.Serialize(obj);
	}
}
