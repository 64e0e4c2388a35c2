using System;

namespace Injection
{
    /// <summary>
    /// Builds a new instance of type on every resolution, injected when inject is set.
    /// </summary>
    public class FactoryProvider : IProvider
    {
        private readonly bool _inject;

        public FactoryProvider(Type mapType, Type type, bool inject)
        {
            MapType = mapType;
            Type = type;
            _inject = inject;
        }

        public Type MapType { get; private set; }
        public Type Type { get; private set; }

        public object Apply(IInjector injector, Type type)
        {
            var result = ((Injector)injector).Create(Type);
            if (_inject) injector.Inject(result);
            return result;
        }
    }
}
