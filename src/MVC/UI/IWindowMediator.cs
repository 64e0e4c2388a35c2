/*
 * Disposable typed mediator for a window that adds a Show call.
 */
using MVC.Mediator;
using System;

namespace MVC.UI
{
    public interface IWindowMediator<T> : IDisposable, IMediator, IMediator<T>
    {
        void Show();
    }
}
