/*
 * Keeps reusable objects in one stack per exact runtime type. GetInstance pops a pooled object or
 * creates one with Activator, and ReturnInstance pushes objects back.
 */
using System;
using System.Collections.Generic;

namespace Supports
{
  public class PoolFactory
  {
    private readonly Dictionary<Type, Stack<object>> _dictionary;

    public PoolFactory(int capacity = 64)
    {
      this._dictionary = new Dictionary<Type, Stack<object>>(capacity);
    }

    public T NewInstance<T>()
    {
      return Activator.CreateInstance<T>();
    }

    public T GetInstance<T>()
    {
      Type key = typeof (T);
      Stack<object> stack;
      // The lookup key is typeof(T), while returns are keyed by value.GetType(). An object
      // returned as a derived type is therefore only handed out for that exact type.
      if (this._dictionary.TryGetValue(key, out stack) && stack.Count != 0)
        return (T) stack.Pop();
      return this.NewInstance<T>();
    }

    public void ReturnInstance(object value)
    {
      if (value == null)
        return;
      Type type = value.GetType();
      Stack<object> stack;
      if (!this._dictionary.TryGetValue(type, out stack))
      {
        stack = new Stack<object>(64);
        this._dictionary.Add(type, stack);
      }
      stack.Push(value);
    }

    public void Clear()
    {
      // Drops every pooled object; later GetInstance calls create new ones.
      this._dictionary.Clear();
    }
  }
}
