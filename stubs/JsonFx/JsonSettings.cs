// Part of the JsonFx stand-in: the Newtonsoft.Json settings that make it read and write as JsonFx does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx
{
	internal static class JsonSettings
	{
		public static readonly JsonSerializer Reader = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
			Converters = { new StringEnumConverter(), new UntypedConverter() },
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double
		});

		public static readonly JsonSerializer Writer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
			Converters = { new StringEnumConverter(), new NumberConverter() },
			Culture = CultureInfo.InvariantCulture
		});

		public static readonly JsonSerializer Plain = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
			Converters = { new StringEnumConverter() }
		});

		// JsonFx's members: public instance fields, and public properties that can be read and written.
		private class MemberResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				foreach (var property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (property.GetIndexParameters().Length == 0 && property.GetGetMethod() != null && property.GetSetMethod() != null)
					{
						members.Add(property);
					}
				}
				members.AddRange(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
				// A member hidden by one of the same name in a derived class is written once, as the derived one.
				return members.GroupBy(member => member.Name).Select(group => group.First()).ToList();
			}
		}

		// A member typed object gets JsonFx's untyped form rather than Newtonsoft's JObject/JArray.
		private class UntypedConverter : JsonConverter
		{
			public override bool CanWrite
			{
				get { return false; }
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(object);
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return JsonReader.ReadValue(reader);
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		// JsonFx writes a real number in its shortest round-trip form (1 rather than 1.0).
		private class NumberConverter : JsonConverter
		{
			public override bool CanRead
			{
				get { return false; }
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(float) || objectType == typeof(double);
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				var number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(number) || double.IsInfinity(number))
				{
					writer.WriteNull();
					return;
				}
				writer.WriteRawValue(value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : number.ToString("R", CultureInfo.InvariantCulture));
			}
		}
	}
}
