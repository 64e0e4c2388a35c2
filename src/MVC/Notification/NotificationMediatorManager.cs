/*
 * Maps notification mediator types in an IMediatorContext as singletons, each bound to a target
 * type through a provider. Mappings by prefab path build a NotificationPrefabProvider, while the
 * other overload takes any provider. Mediators are resolved by treating the mediator context as an
 * IContext.
 */
using Context;
using MVC.Mediator;
using UnityEngine;
using MVC.UI.Notification;

namespace MVC.Notification
{
    public class NotificationMediatorManager : Initializations.IInitialize
    {
        #region Fields

        private readonly IMediatorContext _context;

        #endregion

        #region Constructor

        public NotificationMediatorManager (IMediatorContext context)
        {
            _context = context;
        }

        #endregion

        #region Module API
        public void Map<INotificationMediator, TTarget> (string prefabPath)
            where INotificationMediator : class, Notification.INotificationMediator <TTarget>
                    where TTarget : MonoBehaviour
        {
            _context.Map<INotificationMediator> ().AsSingleton ().Target <TTarget> (new NotificationPrefabProvider<TTarget> (prefabPath));
        }

        public void Map<INotificationMediator, TTarget> (IMediatorProvider<TTarget> provider)
            where INotificationMediator : class, Notification.INotificationMediator<TTarget>
                where TTarget : MonoBehaviour
        {
            _context.Map<INotificationMediator> ().AsSingleton ().Target <TTarget> (provider);
        }

        public INotificationMediator Get <INotificationMediator> () where INotificationMediator : class
        {
            // The cast throws InvalidCastException if the mediator context object does not
            // implement IContext.
            return ((IContext) _context).Get<INotificationMediator> ();
        }

        #endregion

        #region IInitialize implementation


        /// <summary>
        /// There is nothing to release, because the manager holds only the mediator context passed
        /// into its constructor.
        /// </summary>
        public override void Dispose ()
        {
        }

        #endregion
    }
}
