// Stand-in for JsonFx's JsonReader (the JsonFx library is not served by a registry): only the members the game
// calls. Text is read by Newtonsoft.Json. An untyped read gives what JsonFx gives: Dictionary<string, object> for
// an object, object[] for an array, int (long where it does not fit) for an integer, double for a real number,
// string, bool and null. CoerceType turns such an untyped value into the type asked for, filling public fields and
// properties by name.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx
{
	public class JsonReader
	{
		public static object Deserialize(string value)
		{
			using (var reader = CreateReader(value))
			{
				if (!reader.Read())
				{
					return null;
				}

				return ReadValue(reader);
			}
		}

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			using (var reader = CreateReader(value))
			{
				return JsonSettings.Reader.Deserialize(reader, type);
			}
		}

		public static T CoerceType<T>(object value)
		{
			return (T)CoerceType(typeof(T), value);
		}

		public static object CoerceType(Type targetType, object value)
		{
			if (value == null)
			{
				return targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null ? Activator.CreateInstance(targetType) : null;
			}

			if (targetType.IsInstanceOfType(value))
			{
				return value;
			}

			return ToToken(value).ToObject(targetType, JsonSettings.Reader);
		}

		private static JToken ToToken(object value)
		{
			var dictionary = value as IDictionary<string, object>;
			if (dictionary != null)
			{
				var result = new JObject();
				foreach (var pair in dictionary)
				{
					result[pair.Key] = ToToken(pair.Value);
				}
				return result;
			}

			var array = value as object[];
			if (array != null)
			{
				var result = new JArray();
				foreach (var item in array)
				{
					result.Add(ToToken(item));
				}
				return result;
			}

			return value == null ? JValue.CreateNull() : JToken.FromObject(value, JsonSettings.Plain);
		}

		private static JsonTextReader CreateReader(string value)
		{
			return new JsonTextReader(new StringReader(value))
			{
				DateParseHandling = DateParseHandling.None,
				FloatParseHandling = FloatParseHandling.Double
			};
		}

		// Reads the value the reader stands on, in JsonFx's untyped form.
		internal static object ReadValue(Newtonsoft.Json.JsonReader reader)
		{
			switch (reader.TokenType)
			{
				case JsonToken.StartObject:
					var dictionary = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
					{
						var key = (string)reader.Value;
						reader.Read();
						dictionary[key] = ReadValue(reader);
					}
					return dictionary;

				case JsonToken.StartArray:
					var list = new List<object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
					{
						list.Add(ReadValue(reader));
					}
					return list.ToArray();

				case JsonToken.Integer:
					if (reader.Value is System.Numerics.BigInteger)
					{
						return (double)(System.Numerics.BigInteger)reader.Value;
					}
					var number = Convert.ToInt64(reader.Value);
					return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;

				case JsonToken.Float:
					return Convert.ToDouble(reader.Value);

				case JsonToken.Comment:
					reader.Read();
					return ReadValue(reader);

				case JsonToken.Null:
				case JsonToken.Undefined:
					return null;

				default:
					return reader.Value;
			}
		}
	}
}
