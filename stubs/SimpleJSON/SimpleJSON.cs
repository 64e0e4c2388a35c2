// Stand-in for the SimpleJSON library (not served by a registry; the project keeps only its JSONBinaryTag enum):
// the JSON tree the game builds and reads back, with only the members it calls. JSON.Parse reads text through
// Newtonsoft.Json; ToString writes the tree as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
			{
				return reader.Read() ? Read(reader) : null;
			}
		}

		private static JSONNode Read(JsonReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					var node = new JSONClass();
					while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
					{
						var key = (string)reader.Value;
						reader.Read();
						node[key] = Read(reader);
					}
					return node;
				case JsonToken.StartArray:
					var array = new JSONArray();
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
					{
						array.Add(Read(reader));
					}
					return array;
				case JsonToken.Integer:
				case JsonToken.Float:
					return new JSONData(System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture), true);
				case JsonToken.Boolean:
					return new JSONData((bool)reader.Value ? "true" : "false", true);
				case JsonToken.Null:
					return null;
				default:
					return new JSONData(System.Convert.ToString(reader.Value, CultureInfo.InvariantCulture));
			}
		}
	}

	public abstract class JSONNode
	{
		public virtual JSONNode this[int index]
		{
			get { return null; }
		}

		public virtual JSONNode this[string key]
		{
			get { return null; }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public int AsInt
		{
			get
			{
				double value;
				// The text is parsed as a double and cut toward zero, so "2.7" gives 2 here, while
				// SimpleJSON's integer parse gives 0 for it.
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
			}
		}

		public double AsDouble
		{
			get
			{
				double value;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
			}
		}
	}

	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> _nodes = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				// A missing key gives null in this stub, unlike SimpleJSON, which gives a lazy
				// placeholder node that compares equal to null but still answers AsInt with 0, so
				// reading AsInt through a missing key throws here.
				return _nodes.TryGetValue(key, out node) ? node : null;
			}
			set { _nodes[key] = value; }
		}

		public override int Count
		{
			get { return _nodes.Count; }
		}

		public override string ToString()
		{
			return "{" + string.Join(",", _nodes.Select(pair => JsonConvert.ToString(pair.Key) + ":" + (pair.Value == null ? "null" : pair.Value.ToString()))) + "}";
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> _nodes = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < _nodes.Count ? _nodes[index] : null; }
		}

		public override int Count
		{
			get { return _nodes.Count; }
		}

		public void Add(JSONNode item)
		{
			_nodes.Add(item);
		}

		public override string ToString()
		{
			return "[" + string.Join(",", _nodes.Select(node => node == null ? "null" : node.ToString())) + "]";
		}
	}

	public class JSONData : JSONNode
	{
		private readonly string _value;
		private readonly bool _literal;

		public JSONData(string value)
		{
			_value = value;
		}

		public JSONData(int value)
			: this(value.ToString(CultureInfo.InvariantCulture), true)
		{
		}

		public JSONData(float value)
			: this(value.ToString("R", CultureInfo.InvariantCulture), true)
		{
		}

		internal JSONData(string value, bool literal)
		{
			_value = value;
			_literal = literal;
		}

		public override string Value
		{
			get { return _value; }
		}

		public override string ToString()
		{
			return _literal ? _value : JsonConvert.ToString(_value);
		}
	}
}
