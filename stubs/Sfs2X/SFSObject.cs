// Stand-in for the SmartFox client library: typed values by key (SFSObject) and by index (SFSArray),
// with a JSON form that keeps each value's type, e.g. {"key":{"t":"int","v":5}}, so ToJson and
// NewFromJsonData round-trip every type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// SmartFox's ByteArray is a buffer with a position, typed reads and writes, and compression;
	/// this stub only holds the bytes.
	/// </summary>
	public class ByteArray
	{
		public byte[] Bytes { get; private set; }
		public int Length { get { return Bytes.Length; } }

		public ByteArray(byte[] bytes)
		{
			Bytes = bytes ?? new byte[0];
		}
	}

	public interface ISFSObject
	{
		string ToJson();
		void PutInt(string key, int value);
		void PutFloat(string key, float value);
		void PutUtfString(string key, string value);
		void PutIntArray(string key, int[] value);
		void PutSFSObject(string key, ISFSObject value);
		int GetInt(string key);
		float GetFloat(string key);
		string GetUtfString(string key);
		ByteArray GetByteArray(string key);
		string[] GetUtfStringArray(string key);
		int[] GetIntArray(string key);
		ISFSObject GetSFSObject(string key);
	}

	public interface ISFSArray : IEnumerable { }

	/// <summary>A value with its type code: null, bool, int, long, float, double, utf, bytes, utf[], int[], obj, arr.</summary>
	internal struct Typed
	{
		public string T;
		public object V;
		public Typed(string t, object v) { T = v == null ? "null" : t; V = v; }

		public int AsInt() { return V == null ? 0 : Convert.ToInt32(V, CultureInfo.InvariantCulture); }
		public float AsFloat() { return V == null ? 0 : Convert.ToSingle(V, CultureInfo.InvariantCulture); }
		public bool AsBool() { return V is bool b && b; }

		public void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			w.WriteString("t", T);
			w.WritePropertyName("v");
			switch (T)
			{
				case "null": w.WriteNullValue(); break;
				case "bool": w.WriteBooleanValue((bool)V); break;
				case "int": w.WriteNumberValue((int)V); break;
				case "long": w.WriteNumberValue((long)V); break;
				case "float":
					if (float.IsFinite((float)V)) w.WriteNumberValue((float)V);
					else w.WriteStringValue(((float)V).ToString(CultureInfo.InvariantCulture));
					break;
				case "double":
					if (double.IsFinite((double)V)) w.WriteNumberValue((double)V);
					else w.WriteStringValue(((double)V).ToString(CultureInfo.InvariantCulture));
					break;
				case "utf": w.WriteStringValue((string)V); break;
				case "bytes": w.WriteBase64StringValue(((ByteArray)V).Bytes); break;
				case "utf[]":
					w.WriteStartArray();
					foreach (string s in (string[])V) w.WriteStringValue(s);
					w.WriteEndArray();
					break;
				case "int[]":
					w.WriteStartArray();
					foreach (int i in (int[])V) w.WriteNumberValue(i);
					w.WriteEndArray();
					break;
				case "obj": ((SFSObject)V).Write(w); break;
				case "arr": ((SFSArray)V).Write(w); break;
			}
			w.WriteEndObject();
		}

		public static Typed Read(JsonElement e)
		{
			string t = e.GetProperty("t").GetString();
			JsonElement v = e.GetProperty("v");
			switch (t)
			{
				case "bool": return new Typed(t, v.GetBoolean());
				case "int": return new Typed(t, v.GetInt32());
				case "long": return new Typed(t, v.GetInt64());
				case "float": return new Typed(t, v.ValueKind == JsonValueKind.String ? float.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetSingle());
				case "double": return new Typed(t, v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble());
				case "utf": return new Typed(t, v.GetString());
				case "bytes": return new Typed(t, new ByteArray(v.GetBytesFromBase64()));
				case "utf[]":
					List<string> strings = new List<string>();
					foreach (JsonElement s in v.EnumerateArray()) strings.Add(s.GetString());
					return new Typed(t, strings.ToArray());
				case "int[]":
					List<int> ints = new List<int>();
					foreach (JsonElement i in v.EnumerateArray()) ints.Add(i.GetInt32());
					return new Typed(t, ints.ToArray());
				case "obj": return new Typed(t, SFSObject.Read(v));
				case "arr": return new Typed(t, SFSArray.Read(v));
				default: return new Typed("null", null);
			}
		}

		public static string Json(Action<Utf8JsonWriter> write)
		{
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms)) write(w);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, Typed> data = new Dictionary<string, Typed>();

		/// <summary>
		/// SmartFox's JSON holds plain values such as {"key":5}, but this reads only the typed form
		/// that ToJson writes; plain JSON like that throws in Typed.Read, because a number has no
		/// "t" property.
		/// </summary>
		public static ISFSObject NewFromJsonData(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
		}

		internal static SFSObject Read(JsonElement e)
		{
			SFSObject o = new SFSObject();
			foreach (JsonProperty p in e.EnumerateObject()) o.data[p.Name] = Typed.Read(p.Value);
			return o;
		}

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			foreach (KeyValuePair<string, Typed> p in data)
			{
				w.WritePropertyName(p.Key);
				p.Value.Write(w);
			}
			w.WriteEndObject();
		}

		public string ToJson() { return Typed.Json(Write); }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }

		private Typed Get(string key) { data.TryGetValue(key, out Typed v); return v; }
		private void Put(string key, string type, object value) { data[key] = new Typed(type, value); }

		public void PutBool(string key, bool value) { Put(key, "bool", value); }
		public void PutInt(string key, int value) { Put(key, "int", value); }
		public void PutFloat(string key, float value) { Put(key, "float", value); }
		public void PutUtfString(string key, string value) { Put(key, "utf", value); }
		public void PutByteArray(string key, ByteArray value) { Put(key, "bytes", value); }
		public void PutUtfStringArray(string key, string[] value) { Put(key, "utf[]", value); }
		public void PutIntArray(string key, int[] value) { Put(key, "int[]", value); }
		public void PutSFSObject(string key, ISFSObject value) { Put(key, "obj", value); }
		public void PutSFSArray(string key, ISFSArray value) { Put(key, "arr", value); }

		public bool GetBool(string key) { return Get(key).AsBool(); }
		public int GetInt(string key) { return Get(key).AsInt(); }
		public float GetFloat(string key) { return Get(key).AsFloat(); }
		public string GetUtfString(string key) { return Get(key).V as string; }
		public ByteArray GetByteArray(string key) { return Get(key).V as ByteArray; }
		public string[] GetUtfStringArray(string key) { return Get(key).V as string[]; }
		public int[] GetIntArray(string key) { return Get(key).V as int[]; }
		public ISFSObject GetSFSObject(string key) { return Get(key).V as ISFSObject; }
		public ISFSArray GetSFSArray(string key) { return Get(key).V as ISFSArray; }
	}

	public class SFSArray : ISFSArray
	{
		private readonly List<Typed> data = new List<Typed>();

		internal static SFSArray Read(JsonElement e)
		{
			SFSArray a = new SFSArray();
			foreach (JsonElement item in e.EnumerateArray()) a.data.Add(Typed.Read(item));
			return a;
		}

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartArray();
			foreach (Typed t in data) t.Write(w);
			w.WriteEndArray();
		}

		/// <summary>Enumerates the plain values: an SFSObject, an int, a string, a ByteArray and so on.</summary>
		public IEnumerator GetEnumerator()
		{
			foreach (Typed t in data) yield return t.V;
		}

		/// <summary>
		/// SmartFox's SFSArray has an Add and a Get for each type and a Size; this stub can add
		/// only objects, and other values arrive only through Read.
		/// </summary>
		public void AddSFSObject(ISFSObject value) { data.Add(new Typed("obj", value)); }
	}
}
