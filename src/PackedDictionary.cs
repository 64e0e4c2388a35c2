namespace System.Collections.Generic
{
    /// <summary>
    /// A dictionary created at the size of the data it is filled with once, such as the generated
    /// tables of names.
    /// </summary>
    public class PackedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public PackedDictionary(int capacity) : base(capacity)
        {
        }
    }
}
