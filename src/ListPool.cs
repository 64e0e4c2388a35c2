/*
 * Recycles List<T> instances through a per-type static stack. ListPool is a non-generic front that
 * lets the type argument be inferred. Pop takes a list from the stack or creates one with capacity
 * 8. Push clears a list and stores it, so a caller must stop using a list after pushing it.
 */
using System.Collections.Generic;

public class ListPool
{
    public static List<T> Pop<T>()
    {
        return ListPool<T>.Pop();
    }

    public static List<T> Pop<T>(int capacity)
    {
        return ListPool<T>.Pop(capacity);
    }

    public static List<T> Pop<T>(IEnumerable<T> value)
    {
        return ListPool<T>.Pop(value);
    }

    public static void Push<T>(List<T> list)
    {
        ListPool<T>.Push(list);
    }

    public static IEnumerable<T> Enumerable<T>(List<T> list)
    {
        return EnumerableListPool<T>.Pop(list);
    }
}

public class ListPool<T>
{
    private static readonly Stack<List<T>> Stack = new Stack<List<T>>(8);

    public static List<T> Pop()
    {
        return PopList();
    }

    public static List<T> Pop(int capacity)
    {
        return PopList(capacity);
    }

    public static List<T> Pop(IEnumerable<T> value)
    {
        var list = PopList();
        list.AddRange(value);
        return list;
    }

    public static void Push(List<T> list)
    {
        if (list != null)
        {
            PushList(list);
        }
    }

    private static List<T> PopList()
    {
        if (Stack.Count == 0)
        {
            return new List<T>(8);
        }
        return Stack.Pop();
    }

    private static List<T> PopList(int capacity)
    {
        if (Stack.Count == 0)
        {
            return new List<T>(capacity);
        }
        var result = Stack.Pop();
        // A reused list only grows: asking for 4 from a list of capacity 16 keeps 16.
        if (result.Capacity < capacity)
        {
            result.Capacity = capacity;
        }

        return result;
    }

    private static void PushList(List<T> list)
    {
        list.Clear();
        // Contains is a linear scan that keeps one list from being stored twice and then handed to
        // two callers.
        if (!Stack.Contains(list))
        {
            Stack.Push(list);
        }
    }
}
