using System;
using Injection;

namespace Context
{
    /// <summary>
    /// A container: installed extensions, processors and links share its Injector, which falls
    /// back to the Parent's.
    /// </summary>
    public interface IContext
    {
        IContext Parent { get; }
        IInjector Injector { get; }
        T Get<T>() where T : class;
        object Get(Type type);

        /// <summary>
        /// Takes extensions, processors, Links, other objects and types of any of them.
        /// </summary>
        IContext Install(params object[] objects);
    }
}
