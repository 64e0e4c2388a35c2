/*
 * Disposable context that maps or unmaps mediators by generic type or System.Type, returning a map
 * for further setup.
 */
using Context;
using System;

namespace MVC.Mediator
{
    public interface IMediatorContext : IDisposable, IContext
    {
        void Unmap<T>() where T : class;
        void Unmap(System.Type type);
        IMediatorMap<T> Map<T>() where T : class;
        IMediatorMap Map(System.Type type);
    }
}
