using System;

namespace Injection
{
    /// <summary>
    /// Gives the object behind a mapping; called on every resolution of the mapped type.
    /// </summary>
    public interface IProvider
    {
        object Apply(IInjector injector, Type type);
    }
}
