using System;

namespace Injection
{
    /// <summary>
    /// Mappings from a type to what resolves it. A type not mapped here is looked up in Parent.
    /// </summary>
    public interface IInjector : IInject, IDisposable
    {
        IInjector Parent { get; set; }
        DescriptionProvider DescriptionProvider { get; }

        InjectionBinding Map<T>();
        InjectionBinding Map(Type type);
        void Unmap<T>();
        void Unmap(Type type);

        /// <summary>
        /// Null when neither this injector nor a parent maps the type.
        /// </summary>
        T Get<T>();
        object Get(Type type);

        /// <summary>
        /// The provider of this injector's own mapping of type, or null.
        /// </summary>
        IProvider GetProvider(Type type);
    }
}
