/*
 * Delegates and OneListener objects are invoked only when they are not null, so an empty event
 * does nothing. The overload with onException routes an action's failure to a handler.
 */
using System;

/// <summary>
/// Raising an event or listener that may have no subscribers.
/// </summary>
public static class ActionExtentions
{
    public static void SafeInvoke(this Action action)
    {
        // The check and the call both read the parameter, which is a copy of the caller's
        // reference. A subscriber removed elsewhere between the two therefore cannot turn it null.
        if (action != null)
        {
            action();
        }
    }

    public static void SafeInvoke<T>(this Action<T> action, T value)
    {
        if (action != null)
        {
            action(value);
        }
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 value1, T2 value2)
    {
        if (action != null)
        {
            action(value1, value2);
        }
    }

    public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 value1, T2 value2, T3 value3)
    {
        if (action != null)
        {
            action(value1, value2, value3);
        }
    }

    /// <summary>
    /// An exception of the action goes to onException instead of the caller.
    /// </summary>
    public static void SafeInvoke(this Action action, Action<Exception> onException)
    {
        // Only the action is guarded. With a null onException the exception is dropped, and an
        // exception thrown by onException itself still reaches the caller.
        try
        {
            action.SafeInvoke();
        }
        catch (Exception exception)
        {
            onException.SafeInvoke(exception);
        }
    }

    /// <summary>
    /// The null check is on the listener object; what Invoke does with its own subscribers is up to
    /// OneListener.
    /// </summary>
    public static void SafeInvoke(this OneListener listener)
    {
        if (listener != null)
        {
            listener.Invoke();
        }
    }

    public static void SafeInvoke<T>(this OneListener<T> listener, T value)
    {
        if (listener != null)
        {
            listener.Invoke(value);
        }
    }

    public static void SafeInvoke<T1, T2>(this OneListener<T1, T2> listener, T1 value1, T2 value2)
    {
        if (listener != null)
        {
            listener.Invoke(value1, value2);
        }
    }

    public static void SafeInvoke<T1, T2, T3>(this OneListener<T1, T2, T3> listener, T1 value1, T2 value2, T3 value3)
    {
        if (listener != null)
        {
            listener.Invoke(value1, value2, value3);
        }
    }
}
