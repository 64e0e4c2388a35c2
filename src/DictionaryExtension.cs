using System.Collections.Generic;

/// <summary>
/// Lookups that give the type's default value for a missing key.
/// </summary>
public static class DictionaryExtension
{
    public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        TValue value;
        dictionary.TryGetValue(key, out value);
        return value;
    }
}
