// Stand-in for the Unity engine (UnityEngine.dll): JsonUtility (Unity's rules: fields that are public or [SerializeField], no properties, no dictionaries; enums as ints; nested [Serializable] types, arrays and List<T>). Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MaxDepth = 10;

		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			WriteObject(sb, obj, prettyPrint, 0);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (type.IsPrimitive || type == typeof(string) || type.IsArray || type.IsEnum) throw new ArgumentException("JSON must represent an object type.");
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object o = Cloner.New(type);
			FromJsonOverwrite(json, ref o);
			return o;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { object o = objectToOverwrite; FromJsonOverwrite(json, ref o); }
		static void FromJsonOverwrite(string json, ref object o)
		{
			if (string.IsNullOrEmpty(json)) return;
			using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: the root must be an object.");
				o = ReadInto(o, doc.RootElement, 0);
			}
		}

		// Base class fields first, each class in declaration order.
		static IEnumerable<FieldInfo> Fields(Type type)
		{
			return Cloner.AllFields(type).Where(f => Cloner.IsSerialized(f) && Supported(f.FieldType))
				.GroupBy(f => f.DeclaringType).Reverse().SelectMany(g => g);
		}

		static bool Plain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }
		static Type ElementType(Type t)
		{
			if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
			return null;
		}
		static bool Supported(Type t)
		{
			if (Plain(t) || typeof(Object).IsAssignableFrom(t)) return true;
			Type e = ElementType(t);
			if (e != null) return ElementType(e) == null && Supported(e);
			return IsSerializableType(t);
		}
		static bool IsSerializableType(Type t)
		{
			return (t.IsValueType || t.IsClass) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition
				&& t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		// ---- writing ----
		static void Nl(StringBuilder sb, bool pretty, int depth) { if (pretty) sb.Append('\n').Append(' ', depth * 4); }

		static void WriteObject(StringBuilder sb, object o, bool pretty, int depth)
		{
			sb.Append('{');
			bool first = true;
			if (depth <= MaxDepth)
				foreach (FieldInfo f in Fields(o.GetType()))
				{
					if (!first) sb.Append(',');
					first = false;
					Nl(sb, pretty, depth + 1);
					WriteString(sb, f.Name);
					sb.Append(pretty ? ": " : ":");
					WriteValue(sb, f.GetValue(o), f.FieldType, pretty, depth + 1);
				}
			if (!first) Nl(sb, pretty, depth);
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int depth)
		{
			if (t == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
			if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
			if (t == typeof(float)) { sb.Append(Num((float)v)); return; }
			if (t == typeof(double)) { sb.Append(Num((double)v)); return; }
			if (t == typeof(char)) { sb.Append((int)(char)v); return; }
			if (t.IsPrimitive || t == typeof(decimal)) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
			if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(v is Object uo && uo != null ? uo.GetInstanceID() : 0).Append('}'); return; }
			Type e = ElementType(t);
			if (e != null)
			{
				sb.Append('[');
				bool first = true;
				if (v != null)
					foreach (object item in (IEnumerable)v)
					{
						if (!first) sb.Append(',');
						first = false;
						Nl(sb, pretty, depth + 1);
						WriteValue(sb, item, e, pretty, depth + 1);
					}
				if (!first) Nl(sb, pretty, depth);
				sb.Append(']');
				return;
			}
			WriteObject(sb, v ?? Cloner.New(t), pretty, depth);
		}

		static string Num(double d)
		{
			if (double.IsNaN(d) || double.IsInfinity(d)) return "0";
			string s = d.ToString("R", CultureInfo.InvariantCulture);
			return s.Contains('.') || s.Contains('E') ? s : s + ".0";
		}
		static string Num(float f) { return float.IsNaN(f) || float.IsInfinity(f) ? "0" : Num(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); }

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
				}
			}
			sb.Append('"');
		}

		// ---- reading ----
		static object ReadInto(object o, JsonElement el, int depth)
		{
			if (depth > MaxDepth) return o;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				if (!el.TryGetProperty(f.Name, out JsonElement v)) continue;
				if (Read(v, f.FieldType, f.GetValue(o), depth + 1, out object val)) f.SetValue(o, val);
			}
			return o;
		}

		static bool Read(JsonElement v, Type t, object current, int depth, out object val)
		{
			val = null;
			try
			{
				if (t == typeof(string))
				{
					if (v.ValueKind == JsonValueKind.String) { val = v.GetString(); return true; }
					if (v.ValueKind == JsonValueKind.Null) { val = null; return true; }
					if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { val = v.GetRawText(); return true; }
					return false;
				}
				if (t == typeof(bool))
				{
					if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { val = v.GetBoolean(); return true; }
					if (v.ValueKind == JsonValueKind.Number) { val = v.GetDouble() != 0; return true; }
					return false;
				}
				if (t.IsEnum || t.IsPrimitive || t == typeof(decimal))
				{
					if (v.ValueKind != JsonValueKind.Number)
					{
						if (v.ValueKind == JsonValueKind.String && t.IsEnum && Enum.TryParse(t, v.GetString(), true, out object ev)) { val = ev; return true; }
						if (v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double sd)) return Number(sd, v.GetString(), t, out val);
						return false;
					}
					return Number(v.GetDouble(), v.GetRawText(), t, out val);
				}
				if (typeof(Object).IsAssignableFrom(t)) return false;
				Type e = ElementType(t);
				if (e != null)
				{
					var items = new List<object>();
					if (v.ValueKind == JsonValueKind.Array)
						foreach (JsonElement item in v.EnumerateArray())
							items.Add(Read(item, e, null, depth + 1, out object iv) ? iv : (e.IsValueType ? Activator.CreateInstance(e) : null));
					else if (v.ValueKind != JsonValueKind.Null) return false;
					if (t.IsArray) { Array a = Array.CreateInstance(e, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); val = a; }
					else { var l = (IList)Activator.CreateInstance(t); foreach (object i in items) l.Add(i); val = l; }
					return true;
				}
				if (v.ValueKind != JsonValueKind.Object) { if (v.ValueKind == JsonValueKind.Null) { val = current ?? Cloner.New(t); return true; } return false; }
				val = ReadInto(current ?? Cloner.New(t), v, depth);
				return true;
			}
			catch (Exception) { return false; }
		}

		static bool Number(double d, string raw, Type t, out object val)
		{
			Type u = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
			object n;
			if (u == typeof(float)) n = (float)d;
			else if (u == typeof(double)) n = d;
			else if (u == typeof(decimal)) n = (decimal)d;
			else if (u == typeof(long) && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) n = l;
			else if (u == typeof(ulong) && ulong.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong ul)) n = ul;
			else n = Convert.ChangeType(Math.Truncate(d), u, CultureInfo.InvariantCulture);
			val = t.IsEnum ? Enum.ToObject(t, n) : n;
			return true;
		}
	}
}
