using System;
using System.Collections.Generic;

namespace Injection
{
    /// <summary>
    /// Reflection descriptions of types, made once per type: the members that carry a mapped
    /// attribute. Inject and PostInject are always mapped.
    /// </summary>
    public class DescriptionProvider
    {
        private readonly Dictionary<Type, TypeProvider> _providers = new Dictionary<Type, TypeProvider>();
        private readonly List<Type> _attributes = new List<Type>();

        public DescriptionProvider()
        {
            MapAttribute<Inject>();
            MapAttribute<PostInject>();
        }

        public IEnumerable<Type> Attributes
        {
            get { return _attributes; }
        }

        /// <summary>
        /// Types described before the attribute was mapped are described again.
        /// </summary>
        public void MapAttribute<TAttr>() where TAttr : Attribute
        {
            lock (_providers)
            {
                if (_attributes.Contains(typeof(TAttr))) return;
                _attributes.Add(typeof(TAttr));
                foreach (var provider in _providers.Values)
                {
                    provider.Parse();
                }
            }
        }

        public TypeProvider GetProvider(Type type)
        {
            lock (_providers)
            {
                TypeProvider provider;
                if (!_providers.TryGetValue(type, out provider))
                {
                    provider = new TypeProvider(this, type);
                    _providers.Add(type, provider);
                    provider.Parse();
                }
                return provider;
            }
        }

        /// <summary>
        /// The described types with a member of their own that carries TAttr; null when TAttr is
        /// not mapped.
        /// </summary>
        public IEnumerable<TypeProvider> GetProvidersByAttribute<TAttr>() where TAttr : Attribute
        {
            lock (_providers)
            {
                if (!_attributes.Contains(typeof(TAttr))) return null;
                var result = new List<TypeProvider>();
                foreach (var provider in _providers.Values)
                {
                    foreach (var member in provider.GetByAttribute<TAttr>(false))
                    {
                        result.Add(provider);
                        break;
                    }
                }
                return result;
            }
        }
    }
}
