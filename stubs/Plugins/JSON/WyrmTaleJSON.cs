// Replacement for WyrmTale's JSON object: a string-keyed value map whose text form is read and written by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace WyrmTale
{
	public class JSON
	{
		public Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get { object v; return fields.TryGetValue(key, out v) ? v : null; }
			set { fields[key] = value; }
		}

		public string serialized
		{
			get { return JsonSerializer.Serialize(Plain(this)); }
			set
			{
				fields = new Dictionary<string, object>();
				using (JsonDocument doc = JsonDocument.Parse(value))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject()) fields[p.Name] = Convert(p.Value);
			}
		}

		static object Plain(object v)
		{
			if (v is JSON j) { Dictionary<string, object> d = new Dictionary<string, object>(); foreach (KeyValuePair<string, object> kv in j.fields) d[kv.Key] = Plain(kv.Value); return d; }
			if (v is object[] a) { object[] r = new object[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = Plain(a[i]); return r; }
			return v;
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSON o = new JSON();
					foreach (JsonProperty p in e.EnumerateObject()) o.fields[p.Name] = Convert(p.Value);
					return o;
				case JsonValueKind.Array:
					List<object> a = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) a.Add(Convert(x));
					return a.ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l) : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public override string ToString() => serialized;
	}
}
