using System;
using System.Collections.Generic;
using System.Reflection;

namespace Injection
{
    /// <summary>
    /// Maps types to providers and fills [Inject] fields from them. A type it does not map is
    /// looked up in Parent; a type mapped nowhere resolves to null.
    /// </summary>
    public class Injector : IInjector
    {
        private readonly Dictionary<Type, IProvider> _providers = new Dictionary<Type, IProvider>();
        private IInjector _parent;
        private DescriptionProvider _descriptionProvider;
        [ThreadStatic] private static int _resolvingArguments;
        [ThreadStatic] private static List<KeyValuePair<Injector, object>> _injectLater;

        public Injector()
        {
        }

        public Injector(IInjector parent)
        {
            _parent = parent;
        }

        public IInjector Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Shared with the parent, so a chain of injectors describes each type once.
        /// </summary>
        public DescriptionProvider DescriptionProvider
        {
            get
            {
                if (_parent != null) return _parent.DescriptionProvider;
                return _descriptionProvider ?? (_descriptionProvider = new DescriptionProvider());
            }
        }

        public InjectionBinding Map<T>()
        {
            return Map(typeof(T));
        }

        public InjectionBinding Map(Type type)
        {
            return new InjectionBinding(this, type);
        }

        public void Unmap<T>()
        {
            Unmap(typeof(T));
        }

        /// <summary>
        /// Drops the type's mapping; a provider that holds what it made (a mediator map and its view) is disposed, so
        /// the next Map builds afresh.
        /// </summary>
        public void Unmap(Type type)
        {
            IProvider provider;
            lock (_providers)
            {
                if (!_providers.TryGetValue(type, out provider)) return;
                _providers.Remove(type);
            }
            var disposable = provider as IDisposable;
            if (disposable != null) disposable.Dispose();
        }

        public T Get<T>()
        {
            var result = Get(typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public object Get(Type type)
        {
            var provider = GetProvider(type);
            if (provider != null) return provider.Apply(this, type);
            return _parent == null ? null : _parent.Get(type);
        }

        public IProvider GetProvider(Type type)
        {
            lock (_providers)
            {
                IProvider provider;
                return _providers.TryGetValue(type, out provider) ? provider : null;
            }
        }

        /// <summary>
        /// While constructor arguments are being resolved, objects built for them are injected
        /// only once the outer object is built, so a field leading back to the object being built
        /// gets that object.
        /// </summary>
        public void Inject(object target)
        {
            if (target == null) return;
            if (_resolvingArguments > 0)
            {
                (_injectLater ?? (_injectLater = new List<KeyValuePair<Injector, object>>())).Add(new KeyValuePair<Injector, object>(this, target));
                return;
            }
            InjectFields(target);
            while (_injectLater != null && _injectLater.Count != 0)
            {
                var later = _injectLater[0];
                _injectLater.RemoveAt(0);
                later.Key.InjectFields(later.Value);
            }
        }

        private void InjectFields(object target)
        {
            var description = DescriptionProvider.GetProvider(target.GetType());
            foreach (var member in description.GetByAttribute<Inject>(true))
            {
                var field = member.MemberInfo as FieldInfo;
                if (field == null) continue;
                var value = Get(field.FieldType);
                if (value != null) field.SetValue(field.IsStatic ? null : target, value);
            }
            foreach (var member in description.GetByAttribute<PostInject>(true))
            {
                var method = member.MemberInfo as MethodInfo;
                if (method != null && method.GetParameters().Length == 0) method.Invoke(method.IsStatic ? null : target, null);
            }
        }

        public void Dispose()
        {
            IProvider[] providers;
            lock (_providers)
            {
                providers = new IProvider[_providers.Count];
                _providers.Values.CopyTo(providers, 0);
                _providers.Clear();
            }
            var disposed = new HashSet<IProvider>();
            foreach (var provider in providers)
            {
                var disposable = provider as IDisposable;
                if (disposable != null && disposed.Add(provider)) disposable.Dispose();
            }
        }

        /// <summary>
        /// Builds type through its public constructor with the most parameters that the mappings
        /// (or the parameters' defaults) can fill.
        /// </summary>
        internal object Create(Type type)
        {
            ConstructorInfo best = null;
            ParameterInfo[] bestParameters = null;
            foreach (var constructor in type.GetConstructors())
            {
                var parameters = constructor.GetParameters();
                if (best != null && parameters.Length <= bestParameters.Length) continue;
                if (Array.TrueForAll(parameters, p => p.HasDefaultValue || Has(p.ParameterType)))
                {
                    best = constructor;
                    bestParameters = parameters;
                }
            }
            if (best == null)
            {
                if (type.IsValueType) return Activator.CreateInstance(type);
                throw new InvalidOperationException("No constructor of " + type + " can be filled from the mappings");
            }
            var arguments = new object[bestParameters.Length];
            _resolvingArguments++;
            try
            {
                for (var i = 0; i < arguments.Length; i++)
                {
                    var parameter = bestParameters[i];
                    arguments[i] = Has(parameter.ParameterType) ? Get(parameter.ParameterType) : parameter.DefaultValue;
                }
            }
            finally
            {
                _resolvingArguments--;
            }
            // The constructor's own code injects at once, even when this object is itself an
            // argument of another.
            var resolving = _resolvingArguments;
            _resolvingArguments = 0;
            try
            {
                return best.Invoke(arguments);
            }
            finally
            {
                _resolvingArguments = resolving;
            }
        }

        internal void SetProvider(Type type, IProvider provider)
        {
            lock (_providers)
            {
                _providers[type] = provider;
            }
        }

        /// <summary>
        /// The provider that already gives this injector's instance of type: the mapping of type
        /// itself, else a shared singleton of type made for another mapping.
        /// </summary>
        internal IProvider FindInstanceProvider(Type type)
        {
            lock (_providers)
            {
                IProvider provider;
                if (_providers.TryGetValue(type, out provider)) return provider;
                foreach (var item in _providers.Values)
                {
                    var singleton = item as SingletonProvider;
                    if (singleton != null && singleton.OneInstance && singleton.Type == type) return singleton;
                }
                return null;
            }
        }

        private bool Has(Type type)
        {
            if (GetProvider(type) != null) return true;
            var parent = _parent as Injector;
            if (parent != null) return parent.Has(type);
            return _parent != null && _parent.Get(type) != null;
        }
    }
}
