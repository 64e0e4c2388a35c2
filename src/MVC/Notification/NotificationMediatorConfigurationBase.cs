/*
 * Base for configuration classes that register notification mediators through the injected
 * NotificationMediatorManager. One Map overload takes a prefab path and the other takes a ready
 * provider. When immediately is true, the mediator is also resolved at once, during configuration,
 * instead of waiting for the first request.
 */
using MVC.Configurations;
using Context;
using Injection;
using MVC.Mediator;
using UnityEngine;

namespace MVC.Notification
{
    public abstract class NotificationMediatorConfigurationBase : IConfigurable
    {
        #region Inject

        /// <summary>
        /// Injected; both Map overloads use it, so neither may be called before injection.
        /// </summary>
        [Inject]
        NotificationMediatorManager _mediatorManager;

        #endregion

        #region IConfigurable implementation

        public abstract void Config (IContext context);

        #endregion

        #region Module API

        public void Map<INotificationMediator, TTarget> (string prefabPath, bool immediately = false)
            where INotificationMediator : class, MVC.Notification.INotificationMediator <TTarget>
                where TTarget : MonoBehaviour
        {
            _mediatorManager.Map<INotificationMediator, TTarget> (prefabPath);
            // The resolved mediator is discarded; only the effect of resolving it matters.
            if (immediately)
                _mediatorManager.Get<INotificationMediator> ();
        }

        public void Map<INotificationMediator, TTarget> (IMediatorProvider<TTarget> provider, bool immediately = false)
            where INotificationMediator : class, MVC.Notification.INotificationMediator <TTarget>
                where TTarget : MonoBehaviour
        {
            _mediatorManager.Map<INotificationMediator, TTarget> (provider);
            if (immediately)
                _mediatorManager.Get<INotificationMediator> ();
        }

        #endregion
    }
}
