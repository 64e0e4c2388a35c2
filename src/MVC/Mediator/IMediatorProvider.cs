using System;

namespace MVC.Mediator
{
    public interface IMediatorProvider: IDisposable
	{
        /// <summary>
        /// Receives the mediator untyped, with the expected Type passed alongside.
        /// </summary>
        void Provide (object mediator, Type expected);
        void UnProvide();
	}

    /// <summary>
    /// A provider for targets of type T.
    /// </summary>
    public interface IMediatorProvider<T> : IMediatorProvider
    {
    }
}
