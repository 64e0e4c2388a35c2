/*
 * InjectionBinding.ToValue builds this; Apply ignores its arguments and returns the stored object,
 * so a null value resolves to null without consulting Parent.
 */
using System;

namespace Injection
{
    /// <summary>
    /// Gives the same ready object every time.
    /// </summary>
    public class ValueProvider : IProvider
    {
        private readonly object _value;

        public ValueProvider(Type mapType, object value)
        {
            MapType = mapType;
            _value = value;
        }

        public Type MapType { get; private set; }

        public object Apply(IInjector injector, Type type)
        {
            return _value;
        }
    }
}
