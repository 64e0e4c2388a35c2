using System;

namespace Injection
{
    /// <summary>
    /// Builds type on the first resolution, through the constructor the mappings can fill best,
    /// injects it and gives that instance from then on. With oneInstance the injector hands this
    /// provider to every mapping of the same type, so they share the instance.
    /// </summary>
    public class SingletonProvider : IProvider
    {
        private object _instance;

        public SingletonProvider(Type mapType, Type type, bool oneInstance)
        {
            MapType = mapType;
            Type = type;
            OneInstance = oneInstance;
        }

        public Type MapType { get; private set; }
        public Type Type { get; private set; }
        public bool OneInstance { get; private set; }

        public object Apply(IInjector injector, Type type)
        {
            lock (this)
            {
                if (_instance == null)
                {
                    // Kept before its fields are filled, so a field that leads back here gets it.
                    _instance = ((Injector)injector).Create(Type);
                    injector.Inject(_instance);
                }
                return _instance;
            }
        }
    }
}
