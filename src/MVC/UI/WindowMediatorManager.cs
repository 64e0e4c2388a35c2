/*
 * Registers window mediators in a mediator context as singletons bound to a view type and a
 * provider; when no provider is given, a WindowPrefabProvider for the prefab path is used. Map
 * also keeps each view type and provider in a private table, so ReMap can rebuild the same binding
 * from the mediator type alone after the context mapping was dropped. UnloadView keeps the
 * mediator mapped but replaces its target binding with nulls, while UnMap removes the mapping
 * outright.
 */
using System;
using System.Collections.Generic;
using MVC.Initializations;
using MVC.Mediator;

namespace MVC.UI
{
    public class WindowMediatorManager : IInitialize
    {
        private readonly IMediatorContext _context;
        /// <summary>
        /// Keyed by mediator type; holds what Map bound so ReMap can restore it.
        /// </summary>
        private readonly Dictionary<Type, WindowMediatorInfo> _providersMap;

        public WindowMediatorManager(IMediatorContext context)
        {
            _context = context;
            _providersMap = new Dictionary<Type, WindowMediatorInfo>();
        }

        public void Map<TMediator, TView>(string prefabPath, IMediatorProvider provider = null)
            where TMediator : class, IWindowMediator<TView>
            where TView : class
        {
            if (provider == null)
            {
                provider = new WindowPrefabProvider<TView>(prefabPath);
            }

            // Dictionary.Add throws ArgumentException when the same mediator type is mapped twice,
            // and it does so before the context mapping below is made.
            _providersMap.Add(typeof (TMediator), new WindowMediatorInfo(typeof (TView), provider));
            _context.Map<TMediator>().AsSingleton().Target<TView>(provider);
        }

        public void UnloadView<TMediator>()
            where TMediator : class
        {
            // The mapping stays registered; only its view type and provider are set to null.
            _context.Map<TMediator>().Target((Type) null, (IMediatorProvider) null);
        }

        public void UnMap<TMediator>()
            where TMediator : class
        {
            _context.Unmap<TMediator>();
        }

        public void ReMap(Type type)
        {
            // The type must have been passed to Map; otherwise the lookup below throws
            // KeyNotFoundException after this unmap has already run.
            _context.Unmap(type);
            var viewType = _providersMap[type].ViewType;
            var provider = _providersMap[type].Provider;
            _context.Map(type).AsSingleton().Target(viewType, provider);
        }

        public override void Dispose()
        {
        }

        private class WindowMediatorInfo
        {
            public readonly Type ViewType;
            public readonly IMediatorProvider Provider;

            public WindowMediatorInfo(Type viewType, IMediatorProvider provider)
            {
                ViewType = viewType;
                Provider = provider;
            }
        }
    }
}
