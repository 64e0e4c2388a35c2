/*
 * Defines a key/value pair and a string-keyed dictionary that can be built from any number of such
 * pairs. JObject adds no behavior of its own to Dictionary<string, object>. Its other constructors
 * pass their arguments straight to the base ones.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

public class JProperty
{
    public string Key;
    public object Value;

    public JProperty(string key, object value)
    {
        Key = key;
        Value = value;
    }
}

public class JObject : Dictionary<string, object>
{
    public JObject()
    {
    }

    public JObject(params JProperty[] objects)
    {
        foreach (var property in objects)
        {
            // The indexer overwrites, so a repeated key keeps its last value rather than throwing
            // as Add would.
            this[property.Key] = property.Value;
        }
    }

    public JObject(IDictionary<string, object> dictionary)
        : base(dictionary)
    {
    }

    public JObject(IEqualityComparer<string> comparer)
        : base(comparer)
    {
    }

    public JObject(int capacity)
        : base(capacity)
    {
    }

    public JObject(IDictionary<string, object> dictionary, IEqualityComparer<string> comparer)
        : base(dictionary, comparer)
    {
    }

    public JObject(int capacity, IEqualityComparer<string> comparer)
        : base(capacity, comparer)
    {
    }

    protected JObject(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
