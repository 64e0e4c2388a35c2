/*
 * Tracks whether this int-to-int dictionary has changed since the last Validate call. The indexer
 * setter, Add, Clear and a Remove that finds its key all set Invalid, and Validate clears it.
 */
using System.Collections.Generic;

public class IntValidateDictionary : Dictionary<int, int>
{
    private bool _invalid;

    public IntValidateDictionary()
    {
    }

    /// <summary>
    /// These members are declared with new, so the flag changes only through this type; calls made
    /// via a Dictionary&lt;int,int&gt; reference reach the base members directly.
    /// </summary>
    public new int this[int key]
    {
        get { return base[key]; }
        set
        {
            base[key] = value;
            Invalidate();
        }
    }

    public new void Add(int key, int value)
    {
        base.Add(key, value);
        Invalidate();
    }

    public new void Clear()
    {
        base.Clear();
        Invalidate();
    }

    public new bool Remove(int key)
    {
        bool rv = base.Remove(key);
        if (rv)
            Invalidate();
        return rv;
    }

    public void Validate()
    {
        _invalid = false;
    }

    public bool Invalid { get { return _invalid; } }

    private void Invalidate()
    {
        _invalid = true;
    }
}
