/*
 * Lets code enumerate a ReadOnlyCollection through pooled wrapper objects instead of allocating a
 * new enumerator each time. Each Enumerable owns exactly one Enumerator, which walks the list by
 * index and is returned by both GetEnumerator methods, so one Enumerable cannot serve two loops at
 * once. When MoveNext runs past the end, the enumerator pushes its Enumerable back onto a static
 * stack and clears its list. Pop later hands that Enumerable out again. A loop that stops early
 * only triggers Dispose, which clears the list without pushing, so that wrapper is not reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class EnumerableReadOnlyCollectionPool<T>
{
  /// <summary>
  /// A separate stack exists for each closed type T. It is shared by all callers of that T, with no
  /// locking.
  /// </summary>
  private static readonly Stack<EnumerableReadOnlyCollectionPool<T>.Enumerable> Stack = new Stack<EnumerableReadOnlyCollectionPool<T>.Enumerable>();

  public static IEnumerable<T> Pop(ReadOnlyCollection<T> list)
  {
    // An empty stack falls through to a new wrapper, so Pop never fails for lack of pooled items.
    if (EnumerableReadOnlyCollectionPool<T>.Stack.Count != 0)
    {
      EnumerableReadOnlyCollectionPool<T>.Enumerable enumerable = EnumerableReadOnlyCollectionPool<T>.Stack.Pop();
      enumerable.SetTarget(list);
      return enumerable;
    }
    return new EnumerableReadOnlyCollectionPool<T>.Enumerable().SetTarget(list);
  }

  private static void Push(EnumerableReadOnlyCollectionPool<T>.Enumerable enumerable)
  {
    EnumerableReadOnlyCollectionPool<T>.Stack.Push(enumerable);
  }

  public class Enumerable : IEnumerable, IEnumerable<T>
  {
    private readonly EnumerableReadOnlyCollectionPool<T>.Enumerator _enumerator;

    public Enumerable()
    {
      this._enumerator = new EnumerableReadOnlyCollectionPool<T>.Enumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this._enumerator;
    }

    public EnumerableReadOnlyCollectionPool<T>.Enumerable SetTarget(ReadOnlyCollection<T> list)
    {
      // Resetting before retargeting makes a reused wrapper start from the first item again.
      this._enumerator.Reset();
      this._enumerator.SetTarget(list);
      return this;
    }

    public IEnumerator<T> GetEnumerator()
    {
      return this._enumerator;
    }
  }

  public class Enumerator : IEnumerator, IDisposable, IEnumerator<T>
  {
    private readonly EnumerableReadOnlyCollectionPool<T>.Enumerable _enumerable;
    /// <summary>
    /// Counts the items yielded so far; Current reads _index - 1, so after the first MoveNext
    /// _index is 1 and Current is list[0].
    /// </summary>
    private int _index;
    private ReadOnlyCollection<T> _list;

    public Enumerator(EnumerableReadOnlyCollectionPool<T>.Enumerable enumerable)
    {
      this._enumerable = enumerable;
    }

    object IEnumerator.Current
    {
      get
      {
        return this._list[this._index - 1];
      }
    }

    public bool MoveNext()
    {
      // For a list of 3, the calls at _index 0, 1 and 2 return true and leave it at 1, 2 and 3;
      // the call at 3 returns false.
      if (this._index >= 0 && this._index < this._list.Count)
      {
        ++this._index;
        return true;
      }
      // Pushing before Dispose returns the wrapper to the pool and drops its list reference, so a
      // pooled wrapper holds no list.
      EnumerableReadOnlyCollectionPool<T>.Push(this._enumerable);
      this.Dispose();
      return false;
    }

    public void Reset()
    {
      this._index = 0;
    }

    public T Current
    {
      get
      {
        return this._list[this._index - 1];
      }
    }

    public void Dispose()
    {
      this._list = null;
      this._index = 0;
    }

    public void SetTarget(ReadOnlyCollection<T> list)
    {
      this._list = list;
    }
  }
}
