/*
 * Hands out reusable enumerable wrappers over a List<T>. Each wrapper comes from a static stack or
 * is newly created. Both of its GetEnumerator methods return one shared enumerator, so each
 * wrapper serves one pass at a time. A wrapper goes back onto the stack only when MoveNext runs
 * past the end. A loop that breaks early leaves it out of the pool.
 */
using System.Collections;
using System.Collections.Generic;

public class EnumerableListPool<T>
{
    private static readonly Stack<Enumerable> Stack = new Stack<Enumerable>();

    public static IEnumerable<T> Pop(List<T> list)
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

        public Enumerable SetTarget(List<T> list)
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
        private List<T> _list;

        public Enumerator(Enumerable enumerable)
        {
            _enumerable = enumerable;
        }

        object IEnumerator.Current
        {
            get { return _list[_index - 1]; }
        }

        /// <summary>
        /// The index counts items already yielded, so Current reads _list[_index - 1]. For a 2-item
        /// list the calls return true, true, then false once the index reaches 2.
        /// </summary>
        public bool MoveNext()
        {
            if (_index >= 0 && _index < _list.Count)
            {
                _index += 1;
                return true;
            }

            // Once pushed, Pop may hand this wrapper to another caller. The sequence returned
            // earlier must not be enumerated again.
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

        public void SetTarget(List<T> list)
        {
            _list = list;
        }
    }
}
