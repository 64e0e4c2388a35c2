// Stand-in for the Prime31 utilities' JSON object: a string-keyed dictionary that JSON writers write as an object.
using System.Collections.Generic;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
	}
}
