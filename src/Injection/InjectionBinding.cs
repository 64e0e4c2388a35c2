using System;

namespace Injection
{
    /// <summary>
    /// What Map returns: the To and As calls choose how the mapped type resolves. The last call
    /// wins and replaces any earlier mapping of the type.
    /// </summary>
    public class InjectionBinding
    {
        private readonly Injector _injector;
        private readonly Type _mapType;

        internal InjectionBinding(Injector injector, Type mapType)
        {
            _injector = injector;
            _mapType = mapType;
        }

        public void ToValue(object value)
        {
            ToProvider(new ValueProvider(_mapType, value));
        }

        public void ToSingleton<TS>(bool oneInstance = true) where TS : class
        {
            ToSingleton(typeof(TS), oneInstance);
        }

        /// <summary>
        /// With oneInstance, a type already mapped on this injector as itself, or as the singleton
        /// of another mapping, keeps one instance for all of them.
        /// </summary>
        public void ToSingleton(Type type, bool oneInstance = true)
        {
            if (type.IsInterface || type.IsAbstract)
            {
                throw new ArgumentException();
            }
            var shared = oneInstance ? _injector.FindInstanceProvider(type) : null;
            ToProvider(shared ?? new SingletonProvider(_mapType, type, oneInstance));
        }

        public void AsSingleton()
        {
            ToSingleton(_mapType);
        }

        public void ToFactory<TF>() where TF : class
        {
            ToFactory(typeof(TF));
        }

        public void ToFactory(Type type)
        {
            if (type.IsInterface || type.IsAbstract)
            {
                throw new ArgumentException();
            }
            ToProvider(new FactoryProvider(_mapType, type, true));
        }

        public void AsFactory()
        {
            ToFactory(_mapType);
        }

        public void ToProvider(IProvider provider)
        {
            _injector.SetProvider(_mapType, provider);
        }
    }
}
