/*
 * EnumerablePool picks a pooled enumerable from the static type of the collection passed in.
 * EnumerableArrayPool<T> supplies the array version. An array wrapper is taken from a static stack
 * or created, and its one enumerator is reset and pointed at the array. Both GetEnumerator methods
 * return that same enumerator. Only a pass that runs past the last element pushes the wrapper back
 * and drops the array reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class EnumerablePool
{
    /// <summary>
    /// The overload is chosen by compile-time type, so a collection typed only as
    /// IEnumerable&lt;T&gt; matches none of these methods.
    /// </summary>
    public static IEnumerable<T> Enumerator<T>(T[] list)
    {
        return EnumerableArrayPool<T>.Pop(list);
    }

    public static IEnumerable<T> Enumerator<T>(List<T> list)
    {
        return EnumerableListPool<T>.Pop(list);
    }

    public static IEnumerable<T> Enumerator<T>(ReadOnlyCollection<T> list)
    {
        return EnumerableReadOnlyCollectionPool<T>.Pop(list);
    }
}

public class EnumerableArrayPool<T>
{
    private static readonly Stack<Enumerable> Stack = new Stack<Enumerable>();

    public static IEnumerable<T> Pop(T[] list)
    {
        if (Stack.Count != 0)
        {
            var result = Stack.Pop();
            result.SetTarget(list);
            return result;
        }

        return new Enumerable().SetTarget(list);
    }

    private static void Push(Enumerable enumerable)
    {
        Stack.Push(enumerable);
    }

    public class Enumerable : IEnumerable<T>
    {
        private readonly Enumerator _enumerator;

        public Enumerable()
        {
            _enumerator = new Enumerator(this);
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _enumerator;
        }

        public Enumerable SetTarget(T[] list)
        {
            _enumerator.Reset();
            _enumerator.SetTarget(list);
            return this;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _enumerator;
        }
    }

    public class Enumerator : IEnumerator<T>
    {
        private readonly Enumerable _enumerable;
        private int _index;
        private T[] _list;

        public Enumerator(Enumerable enumerable)
        {
            _enumerable = enumerable;
        }

        object IEnumerator.Current
        {
            get { return _list[_index - 1]; }
        }

        /// <summary>
        /// For a three-element array the first three calls return true as the index moves to 1, 2
        /// and 3. The fourth call returns false and recycles the wrapper.
        /// </summary>
        public bool MoveNext()
        {
            if (_index >= 0 && _index < _list.Length)
            {
                _index += 1;
                return true;
            }

            // After this push, a later Pop may reuse the wrapper for a different array.
            Push(_enumerable);
            Dispose();
            return false;
        }

        public void Reset()
        {
            _index = 0;
        }

        public T Current
        {
            get { return _list[_index - 1]; }
        }

        public void Dispose()
        {
            _list = null;
            _index = 0;
        }

        public void SetTarget(T[] list)
        {
            _list = list;
        }
    }
}
