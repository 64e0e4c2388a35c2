/*
 * Keeps ordered listener lists that can be changed while they are being invoked. Remove and re-Add
 * leave holes (null or default) instead of shifting the list, and Invoke calls the live entries in
 * order, packing them toward the front as it goes and trimming the list afterwards. Add keeps each
 * entry at most once, and adding an existing entry moves it to the end. A separate counter tracks
 * live entries, so Count may be smaller than the list length until the next Invoke compacts it.
 * Stop ends the current Invoke early. All six classes share this logic and differ only in item
 * type and call arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds plain values rather than delegates; Invoke hands each live value to the Invoker callback,
/// with default(T) marking a hole.
/// </summary>
public class InvokerOneListener<T> : IEnumerable<T>
{
    #region Fields

    /// <summary>
    /// Set by Stop and checked before each call in Invoke; every return from Invoke clears it.
    /// </summary>
    private bool _stoped;
    /// <summary>
    /// Counts live entries only; holes left by Remove and re-Add stay in _list until Invoke packs
    /// it, so _list.Count can be larger.
    /// </summary>
    private int _count;
    private readonly List<T> _list = new List<T>();

    #endregion

    #region .Ctors

    public InvokerOneListener() { }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(T action)
    {
        // The lookup keeps one value from holding two live slots.
        var index = _list.IndexOf(action);
        if (index == -1)
        {
            _list.Add(action);
            ++_count;
        }
        else
        {
            // A lone live entry is already last, so there is nothing to move.
            if (_count == 1) return;
            // Otherwise the old slot becomes a hole and the value is appended, moving it to the
            // end of call order; _count is unchanged.
            _list[index] = default(T);
            _list.Add(action);
        }
    }

    public void Remove(T action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
            return;
        // A hole instead of RemoveAt keeps indexes stable for an Invoke that may be running in a
        // callback.
        _list[index] = default(T);
        --_count;
    }

    public void RemoveAll()
    {
        // Shrinking the list makes a running Invoke see _list.Count below its snapshot and return.
        _list.Clear();
        _count = 0;
    }

    public bool Contains(T action)
    {
        // Searches the raw list, so a default(T) argument can match a hole.
        return _list.Contains(action);
    }

    public void Invoke()
    {
        // Clearing here means a Stop made outside an Invoke does not affect this one.
        _stoped = false;
        // Entries appended by callbacks fall beyond this snapshot and are not called in this pass.
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }
        var newIndex = 0;
        var index = 0;
        for (; index < count; ++index)
        {
            // Returns at once, without packing, when every entry was removed, Stop was called, or
            // a RemoveAll in a callback shrank the list.
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var value = _list[index];
            // A value equal to default(T), such as null or 0, is taken for a hole and never passed
            // to Invoker.
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
                continue;
            // Each live entry is moved down into the first free slot before it is called and its
            // old slot is cleared, so an early return leaves only holes, never duplicates.
            if (newIndex != index)
            {
                _list[newIndex] = _list[index];
                _list[index] = default(T);
            }
            // Without an Invoker the pass still packs the list but calls nothing.
            if (Invoker != null)
                Invoker(value);
            ++newIndex;
        }
        // Packing runs only if holes were seen and the list did not shrink. Example: [A, hole, B]
        // ends the loop with newIndex 2 and index 3, and RemoveRange(2, 1) leaves [A, B]; if a
        // callback had appended C, C is first shifted to slot 2, giving [A, B, C].
        if (newIndex != index && _list.Count >= count)
        {
            count = _list.Count;
            while (index < count)
                _list[newIndex++] = _list[index++];
            _list.RemoveRange(newIndex, count - newIndex);
        }
        _stoped = false;
    }

    public void Stop()
    {
        // Only acts during Invoke, which checks the flag before the next entry.
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        get { return _count; }
    }

    public Action<T> Invoker { get; set; }

    #endregion

    #region IEnumerable<T> Members

    public IEnumerator<T> GetEnumerator()
    {
        // Enumerates the raw list, holes included; changing the listener while enumerating makes
        // the List enumerator throw.
        return _list.GetEnumerator();
    }

    #endregion
}

/// <summary>
/// Same scheme for parameterless Action delegates, with null as the hole; each live delegate is
/// called directly.
/// </summary>
public class OneListener : IEnumerable<Action>
{
    #region Fields

    private bool _stoped;
    private int _count;
    private readonly List<Action> _list = new List<Action>();

    #endregion

    #region .Ctors

    public OneListener() { }

    public OneListener(OneListener one)
    {
        // Copies holes along with live entries, so the copied count still matches.
        _list.AddRange(one._list);
        _count = one._count;
    }

    public OneListener(IEnumerable<Action> collection)
    {
        _list.AddRange(collection);
        // Every element is counted as live, including any nulls, and duplicates in the collection
        // are kept.
        _count = _list.Count;
    }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(Action Delegate)
    {
        // Delegates compare equal by target and method list, so a new delegate for the same method
        // on the same object finds the existing entry.
        var index = _list.IndexOf(Delegate);
        if (index == -1)
        {
            _list.Add(Delegate);
            ++_count;
        }
        else
        {
            if (_count == 1) return;
            _list[index] = null;
            _list.Add(Delegate);
        }
    }

    public void Remove(Action Delegate)
    {
        var index = _list.IndexOf(Delegate);
        if (index == -1)
            return;
        _list[index] = null;
        --_count;
    }

    public void RemoveAll()
    {
        _list.Clear();
        _count = 0;
    }

    public void Clear()
    {
        RemoveAll();
    }

    public bool Contains(Action Delegate)
    {
        return _list.Contains(Delegate);
    }

    public void Invoke()
    {
        _stoped = false;
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }

        var newIndex = 0;
        var oldIndex = 0;
        for (; oldIndex < count; ++oldIndex)
        {
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var value = _list[oldIndex];
            if (value == null)
                continue;
            if (newIndex != oldIndex)
            {
                _list[newIndex] = _list[oldIndex];
                _list[oldIndex] = null;
            }
            // Called after its move, so a callback that removes itself finds the entry at its new
            // slot and nulls that.
            value();
            ++newIndex;
        }
        if (newIndex != oldIndex && _list.Count >= count)
        {
            count = _list.Count;
            while (oldIndex < count)
                _list[newIndex++] = _list[oldIndex++];
            // Cuts off the tail left over after appended delegates are shifted down.
            _list.RemoveRange(newIndex, count - newIndex);
        }
        _stoped = false;
    }

    public void Stop()
    {
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        get { return _count; }
    }

    #endregion

    #region IEnumerable<Action> Members

    public IEnumerator<Action> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    #endregion
}

/// <summary>
/// One-argument form; every live delegate in a pass gets the same value.
/// </summary>
public class OneListener<T> : IEnumerable<Action<T>>
{
    #region Fields

    private bool _stoped;
    private int _count;
    private readonly List<Action<T>> _list = new List<Action<T>>();

    #endregion

    #region .Ctors

    public OneListener() { }

    public OneListener(OneListener<T> one)
    {
        _list.AddRange(one._list);
        _count = one._count;
    }

    public OneListener(IEnumerable<Action<T>> collection)
    {
        _list.AddRange(collection);
        _count = _list.Count;
    }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(Action<T> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
        {
            _list.Add(action);
            ++_count;
        }
        else
        {
            // Re-adding the only live delegate does nothing; otherwise the delegate moves to the
            // end.
            if (_count == 1) return;
            _list[index] = null;
            _list.Add(action);
        }
    }

    public void Remove(Action<T> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
            return;
        _list[index] = null;
        --_count;
    }

    public void RemoveAll()
    {
        _list.Clear();
        _count = 0;
    }

    public bool Contains(Action<T> action)
    {
        return _list.Contains(action);
    }

    public void Invoke(T value)
    {
        _stoped = false;
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }
        var newIndex = 0;
        var index = 0;
        for (; index < count; ++index)
        {
            // A Stop from any callback skips the rest of this pass and the packing.
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var action = _list[index];
            if (action == null)
                continue;
            if (newIndex != index)
            {
                _list[newIndex] = _list[index];
                _list[index] = null;
            }
            action(value);
            ++newIndex;
        }
        if (newIndex != index && _list.Count >= count)
        {
            // Count is re-read because callbacks may have appended delegates.
            count = _list.Count;
            while (index < count)
                _list[newIndex++] = _list[index++];
            _list.RemoveRange(newIndex, count - newIndex);
        }
        _stoped = false;
    }

    public void Stop()
    {
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        get { return _count; }
    }

    #endregion

    #region IEnumerable<Action<T>> Members

    public IEnumerator<Action<T>> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    #endregion
}

/// <summary>
/// Two-argument form of the same list.
/// </summary>
public class OneListener<T1, T2> : IEnumerable<Action<T1, T2>>
{
    #region Fields

    private bool _stoped;
    private int _count;
    private readonly List<Action<T1, T2>> _list = new List<Action<T1, T2>>();

    #endregion

    #region .Ctors

    public OneListener() { }

    public OneListener(OneListener<T1, T2> one)
    {
        // The copy shares the same delegate instances; later changes to either list do not affect
        // the other.
        _list.AddRange(one._list);
        _count = one._count;
    }

    public OneListener(IEnumerable<Action<T1, T2>> collection)
    {
        _list.AddRange(collection);
        _count = _list.Count;
    }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(Action<T1, T2> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
        {
            _list.Add(action);
            ++_count;
        }
        else
        {
            if (_count == 1) return;
            _list[index] = null;
            _list.Add(action);
        }
    }

    public void Remove(Action<T1, T2> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
            return;
        _list[index] = null;
        --_count;
    }

    public void RemoveAll()
    {
        _list.Clear();
        _count = 0;
    }

    public bool Contains(Action<T1, T2> action)
    {
        return _list.Contains(action);
    }

    public void Invoke(T1 value1, T2 value2)
    {
        _stoped = false;
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }
        var newIndex = 0;
        var index = 0;
        for (; index < count; ++index)
        {
            // Shrinkage is judged against the snapshot; removing during a pass never shrinks the
            // list, only RemoveAll does.
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var action = _list[index];
            if (action == null)
                continue;
            if (newIndex != index)
            {
                _list[newIndex] = _list[index];
                _list[index] = null;
            }
            action(value1, value2);
            ++newIndex;
        }
        if (newIndex != index && _list.Count >= count)
        {
            count = _list.Count;
            while (index < count)
                _list[newIndex++] = _list[index++];
            _list.RemoveRange(newIndex, count - newIndex);
        }
        _stoped = false;
    }

    public void Stop()
    {
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        get { return _count; }
    }

    #endregion

    #region IEnumerable<Action<T1, T2>> Members

    public IEnumerator<Action<T1, T2>> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    #endregion
}

/// <summary>
/// Three-argument form of the same list.
/// </summary>
public class OneListener<T1, T2, T3> : IEnumerable<Action<T1, T2, T3>>
{
    #region Fields

    private bool _stoped;
    private int _count;
    private readonly List<Action<T1, T2, T3>> _list = new List<Action<T1, T2, T3>>();

    #endregion

    #region .Ctors

    public OneListener() { }

    public OneListener(OneListener<T1, T2, T3> one)
    {
        _list.AddRange(one._list);
        _count = one._count;
    }

    public OneListener(IEnumerable<Action<T1, T2, T3>> collection)
    {
        _list.AddRange(collection);
        _count = _list.Count;
    }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(Action<T1, T2, T3> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
        {
            _list.Add(action);
            ++_count;
        }
        else
        {
            // The _count == 1 check uses live entries, not list length, so holes do not prevent
            // this early return.
            if (_count == 1) return;
            _list[index] = null;
            _list.Add(action);
        }
    }

    public void Remove(Action<T1, T2, T3> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
            return;
        _list[index] = null;
        --_count;
    }

    public void RemoveAll()
    {
        _list.Clear();
        _count = 0;
    }

    public bool Contains(Action<T1, T2, T3> action)
    {
        return _list.Contains(action);
    }

    public void Invoke(T1 value1, T2 value2, T3 value3)
    {
        _stoped = false;
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }
        var newIndex = 0;
        var index = 0;
        for (; index < count; ++index)
        {
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var action = _list[index];
            if (action == null)
                continue;
            if (newIndex != index)
            {
                _list[newIndex] = _list[index];
                _list[index] = null;
            }
            action(value1, value2, value3);
            ++newIndex;
        }
        if (newIndex != index && _list.Count >= count)
        {
            count = _list.Count;
            // Slots from index onward hold entries appended during the pass; they are moved down
            // in order.
            while (index < count)
                _list[newIndex++] = _list[index++];
            _list.RemoveRange(newIndex, count - newIndex);
        }
        _stoped = false;
    }

    public void Stop()
    {
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        get { return _count; }
    }

    #endregion

    #region IEnumerable<Action<T1, T2, T3>> Members

    public IEnumerator<Action<T1, T2, T3>> GetEnumerator()
    {
        return _list.GetEnumerator();
    }

    #endregion
}

/// <summary>
/// Four-argument form of the same list.
/// </summary>
public class OneListener<T1, T2, T3, T4> : IEnumerable<Action<T1, T2, T3, T4>>
{
    #region Fields

    private bool _stoped;
    private int _count;
    private readonly List<Action<T1, T2, T3, T4>> _list = new List<Action<T1, T2, T3, T4>>();

    #endregion

    #region .Ctors

    public OneListener() { }

    public OneListener(OneListener<T1, T2, T3, T4> one)
    {
        _list.AddRange(one._list);
        _count = one._count;
    }

    public OneListener(IEnumerable<Action<T1, T2, T3, T4>> collection)
    {
        _list.AddRange(collection);
        _count = _list.Count;
    }

    #endregion

    #region Methods

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(Action<T1, T2, T3, T4> action)
    {
        var index = _list.IndexOf(action);
        if (index == -1)
        {
            _list.Add(action);
            ++_count;
        }
        else
        {
            if (_count == 1) return;
            _list[index] = null;
            _list.Add(action);
        }
    }

    public void Remove(Action<T1, T2, T3, T4> action)
    {
        // An absent delegate returns without changing the count.
        var index = _list.IndexOf(action);
        if (index == -1)
            return;
        _list[index] = null;
        --_count;
    }

    public void RemoveAll()
    {
        _list.Clear();
        _count = 0;
    }

    public bool Contains(Action<T1, T2, T3, T4> action)
    {
        return _list.Contains(action);
    }

    public void Invoke(T1 value1, T2 value2, T3 value3, T4 value4)
    {
        _stoped = false;
        var count = _list.Count;
        if (count == 0)
        {
            _stoped = false;
            return;
        }
        var newIndex = 0;
        var index = 0;
        for (; index < count; ++index)
        {
            if (_count == 0 || _stoped || _list.Count < count)
            {
                _stoped = false;
                return;
            }
            var action = _list[index];
            if (action == null)
                continue;
            if (newIndex != index)
            {
                _list[newIndex] = _list[index];
                _list[index] = null;
            }
            // All four values are passed unchanged to every live delegate in order.
            action(value1, value2, value3, value4);
            ++newIndex;
        }
        if (newIndex != index && _list.Count >= count)
        {
            count = _list.Count;
            while (index < count)
                _list[newIndex++] = _list[index++];
            _list.RemoveRange(newIndex, count - newIndex);
        }
        // Cleared on a normal finish too, so a Stop from the last callback does not carry over.
        _stoped = false;
    }

    public void Stop()
    {
        _stoped = true;
    }

    #endregion

    #region Properties

    public int Count
    {
        // Reports live entries, not _list.Count.
        get { return _count; }
    }

    #endregion

    #region IEnumerable<Action<T1, T2, T3, T4>> Members

    public IEnumerator<Action<T1, T2, T3, T4>> GetEnumerator()
    {
        // Holes appear as null during enumeration.
        return _list.GetEnumerator();
    }

    #endregion
}
