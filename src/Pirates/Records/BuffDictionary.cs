using System.Collections.Generic;

namespace Pirates.Records
{
    /// <summary>
    /// Buffs by their packed lookup key.
    /// </summary>
    public class BuffDictionary : Dictionary<long, BuffRecord[]>
    {
        /// <summary>
        /// Empties it and makes room for the given number of keys.
        /// </summary>
        public void SetSize(int size)
        {
            Clear();
            EnsureCapacity(size);
        }
    }
}
