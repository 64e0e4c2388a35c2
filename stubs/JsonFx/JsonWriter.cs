// Stand-in for JsonFx's JsonWriter (the JsonFx library is not served by a registry): only the member the game calls.
// Writes as JsonFx does, through Newtonsoft.Json: public fields and read/write properties, enums by name, numbers
// in their shortest form.
using System.IO;
using Newtonsoft.Json;

namespace JsonFx
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			using (var text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			{
				JsonSettings.Writer.Serialize(text, value);
				return text.ToString();
			}
		}
	}
}
