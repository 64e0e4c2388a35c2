using System;

namespace Async
{
    /// <summary>
    /// The outcome of an operation that may end later: COMPLETE is raised when IsCompleted turns
    /// true, with Result (or IsError) set.
    /// </summary>
    public interface IAsyncResult
    {
        event Action<IAsyncResult> COMPLETE;
        object Result { get; }
        bool IsCompleted { get; }
        bool IsError { get; }
    }

    public interface IAsyncResult<T> : IAsyncResult
    {
        new event Action<IAsyncResult<T>> COMPLETE;
        new T Result { get; }
    }
}
