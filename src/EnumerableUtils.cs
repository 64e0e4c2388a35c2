/*
 * Yields every item of a wrapped sequence and then the extra elements given at construction,
 * without copying either; EnumerableUtils has no members.
 */
using System.Collections;
using System.Collections.Generic;

public class EnumerableUtils
{
    public EnumerableUtils()
    { }
}

public struct DynamicEnumerable<T> : IEnumerable<T>
{
    private readonly IEnumerable<T> _enumerable;
    private readonly T[] _elements;

    public DynamicEnumerable(IEnumerable<T> enumerable, params T[] elements)
    {
        _enumerable = enumerable;
        _elements = elements;
    }

    IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

    /// <summary>
    /// Iterates lazily, so each enumeration rereads the wrapped sequence as it stands at that
    /// moment.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        foreach(var _e in _enumerable)
        {
            yield return _e;
        }
        foreach(var _e in _elements)
        {
            yield return _e;
        }        
    }    
}
