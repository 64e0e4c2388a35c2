/*
 * O derives from JObject and has one constructor for each of JObject's constructors. All but the
 * params one pass their arguments straight through.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

public class O : JObject
{
    public O()
    { 
    }

    public O(params JProperty[] objects)
    {
        foreach (var property in objects)
        {
            // The base parameterless constructor runs first. Each pair is then set by indexer, so
            // a later duplicate key overwrites an earlier one.
            this[property.Key] = property.Value;
        }
    }

    public O(IDictionary<string, object> dictionary)
        : base(dictionary)
    {
    }

    public O(IEqualityComparer<string> comparer)
        : base(comparer)
    {
    }

    public O(int capacity)
        : base(capacity)
    {
    }

    public O(IDictionary<string, object> dictionary, IEqualityComparer<string> comparer)
        : base(dictionary, comparer)
    {
    }

    public O(int capacity, IEqualityComparer<string> comparer)
        : base(capacity, comparer)
    {
    }

    protected O(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
