// Stand-in for the JSONObject plug-in (a small JSON tree class). Built on System.Text.Json; does no network.
// What the callers in src/ rely on:
//  - str holds a string value exactly as written between the quotes in the JSON text, escape sequences
//    kept raw (callers undo "\/" and "\r\n" themselves); str is null for anything that is not a string.
//  - A number written as a string ("12") stays a STRING; n (float) is only set for NUMBER values.
//  - list holds the values of an array or of an object, in order; it is null for other values.
//  - GetField returns null when the field is absent.
//  - The bool conversion is false for a null reference and for a NULL value: text that did not parse as
//    JSON, or a JSON null (BaseReceiver.Reception reads error_code only when the text parsed).
//  - ToString gives compact JSON; strings added with AddField are escaped as JSON needs.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	public Type type = Type.NULL;

	// Values of an array or an object, in order (null for other types).
	public List<JSONObject> list;

	// STRING: the text between the quotes, escape sequences kept raw.
	public string str;

	// NUMBER: the value as a float.
	public float n;

	// Field names of an object, parallel to list.
	List<string> keys;

	// NUMBER: the number as written (or as given), so ToString writes it back exactly.
	string numberText;

	// BOOL: the value.
	bool boolValue;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.ARRAY || t == Type.OBJECT)
		{
			list = new List<JSONObject>();
		}
		if (t == Type.OBJECT)
		{
			keys = new List<string>();
		}
	}

	// maxDepth, storeExcessLevels and strict are accepted for the callers' signature; they only ever pass
	// the defaults (no depth limit, nothing stored past it, non-strict), which is what this parser does.
	public JSONObject(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				CopyFrom(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			// Not JSON: the object stays a NULL value.
		}
	}

	void CopyFrom(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				JSONObject child = new JSONObject();
				child.CopyFrom(p.Value);
				keys.Add(p.Name);
				list.Add(child);
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			list = new List<JSONObject>();
			foreach (JsonElement item in e.EnumerateArray())
			{
				JSONObject child = new JSONObject();
				child.CopyFrom(item);
				list.Add(child);
			}
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			// The raw text includes the quotes; the content between them keeps its escapes.
			string raw = e.GetRawText();
			str = raw.Substring(1, raw.Length - 2);
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			numberText = e.GetRawText();
			n = (float)e.GetDouble();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			boolValue = e.ValueKind == JsonValueKind.True;
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	public bool IsArray
	{
		get { return type == Type.ARRAY; }
	}

	public bool IsObject
	{
		get { return type == Type.OBJECT; }
	}

	// Number of values in an array or object; 0 for other types.
	public int Count
	{
		get { return list == null ? 0 : list.Count; }
	}

	// The value of the named field, or null when this is not an object or has no such field.
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT)
		{
			return null;
		}
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public void AddField(string name, int value)
	{
		AddField(name, MakeNumber(value));
	}

	public void AddField(string name, string value)
	{
		AddField(name, MakeString(value));
	}

	public void AddField(string name, JSONObject value)
	{
		// A fresh (NULL) object becomes an object when its first field is added.
		if (type == Type.NULL)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		keys.Add(name);
		list.Add(value);
	}

	public void Add(int value)
	{
		Add(MakeNumber(value));
	}

	public void Add(JSONObject value)
	{
		// A fresh (NULL) object becomes an array when its first value is added.
		if (type == Type.NULL)
		{
			type = Type.ARRAY;
			list = new List<JSONObject>();
		}
		list.Add(value);
	}

	static JSONObject MakeNumber(int value)
	{
		JSONObject o = new JSONObject(Type.NUMBER);
		o.n = value;
		o.numberText = value.ToString(CultureInfo.InvariantCulture);
		return o;
	}

	// A null string becomes a JSON null.
	static JSONObject MakeString(string value)
	{
		if (value == null)
		{
			return new JSONObject(Type.NULL);
		}
		JSONObject o = new JSONObject(Type.STRING);
		o.str = Escape(value);
		return o;
	}

	// Escapes what JSON requires inside a string: quote, backslash and control characters.
	static string Escape(string value)
	{
		StringBuilder sb = new StringBuilder(value.Length);
		foreach (char c in value)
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
			default:
				if (c < 0x20)
				{
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					sb.Append(c);
				}
				break;
			}
		}
		return sb.ToString();
	}

	public static implicit operator bool(JSONObject o)
	{
		return (object)o != null && o.type != Type.NULL;
	}

	// Compact JSON text.
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	void Write(StringBuilder sb)
	{
		switch (type)
		{
		case Type.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append('"').Append(Escape(keys[i])).Append("\":");
				list[i].Write(sb);
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				list[i].Write(sb);
			}
			sb.Append(']');
			break;
		case Type.STRING:
			sb.Append('"').Append(str).Append('"');
			break;
		case Type.NUMBER:
			sb.Append(numberText ?? n.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(boolValue ? "true" : "false");
			break;
		default:
			sb.Append("null");
			break;
		}
	}
}
