/*
 * A FIFO queue over a LinkedList<T> that can also remove items from anywhere in the queue. Enqueue
 * appends at the tail. Dequeue and Peek read the head and throw InvalidOperationException when the
 * queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LinkedQueue<T> : IEnumerable<T>
{
    private readonly LinkedList<T> _items = new LinkedList<T>();

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Clear()
    {
        if (_items != null && _items.Count > 0)
        {
            _items.Clear();
        }
    }

    public int Count
    {
        get { return _items.Count; }
    }

    public void Enqueue(T item)
    {
        _items.AddLast(item);
    }

    public T Dequeue()
    {
        if (_items.First == null)
        {
            throw new System.InvalidOperationException("queue is empty");
        }

        var result = _items.First.Value;
        _items.RemoveFirst();

        return result;
    }

    public T Peek()
    {
        if (_items.First == null)
        {
            throw new System.InvalidOperationException("queue is empty");
        }

        var result = _items.First.Value;

        return result;
    }

    /// <summary>
    /// Removes only the first node equal to the item. If nothing matches, the queue is left
    /// unchanged.
    /// </summary>
    public void Remove(T item)
    {
        _items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        // Walks from the head, so the cost grows with the index. An index at or past Count makes
        // First throw InvalidOperationException.
        Remove(_items.Skip(index).First());
    }

    public bool Contains(T item)
    {
        return _items.Contains(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>) _items).GetEnumerator();
    }
}
