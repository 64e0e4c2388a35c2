// Stand-in for the BinaryJSON serializer (not served by a registry): only the members the game calls. An object
// is written as a BSON document through Newtonsoft.Json.Bson and read back into the type asked for. BSON's root
// must be a document, so the value is kept under one key; public fields and read/write properties are written.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Serialization;

namespace BinaryJSON
{
	public static class BinaryJSON
	{
		private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			ContractResolver = new MemberResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Ignore
		});

		public static T Read<T>(byte[] data)
		{
			using (var reader = new BsonDataReader(new MemoryStream(data)))
			{
				var document = Serializer.Deserialize<Document<T>>(reader);
				return document == null ? default(T) : document.value;
			}
		}

		public static byte[] Write(object value)
		{
			var stream = new MemoryStream();
			using (var writer = new BsonDataWriter(stream))
			{
				Serializer.Serialize(writer, new Document<object> { value = value });
			}
			return stream.ToArray();
		}

		private class Document<T>
		{
			public T value;
		}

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
	}
}
