/*
 * Sets up a separate notification context with its own processors, configurations and mediator
 * manager, then exposes error and info messages through the NotificationMediator. The constructor
 * only installs pieces; Config initializes the context and fetches the mediator, so the Notify
 * methods depend on Config having run.
 */
using Context;
using MVC;
using MVC.Configurations;
using MVC.Initializations;
using MVC.Mediator;
using MVC.Notification;
using Pirates.Notification;
using Pirates.Types;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Object = System.Object;

namespace Pirates.Managers
{
    public class NotificationManager : global::Managers.Manager, MVC.Configurations.IConfigurable,INotificationManager
    {
        private readonly NotificationContext _context;
        private readonly NotificationMediatorManager _mediatorManager;
        private readonly IMediatorContext _mediatorContext;

        private NotificationMediator _notificationMediator;

        public NotificationManager(IContext context)
        {
            // The child context is built from the given context, and the installs below are made
            // in this order.
            _context = new NotificationContext(context);
            _context.Install(new ConfigurationProcessor());
            _context.Install(new NotificationMediatorConfiguration());
            _context.Install(new InitializeProcessor(false));
            _context.Install(new NotificationHudConfiguration());
            // The mediator manager works on the parent's mediator context, which is also kept for
            // SetNotificationMediator.
            _mediatorManager = new NotificationMediatorManager(_mediatorContext = context.Get<IMediatorContext>());
            _context.Install(_mediatorManager);
        }

        public void Config(IContext context)
        {
            // The context is initialized before the mediator is fetched.
            _context.Initialize();
            SetNotificationMediator();
        }

        private void SetNotificationMediator()
        {
            _notificationMediator = _mediatorContext.Get<NotificationMediator>();
        }

        /// <summary>
        /// The Notify methods pass the message to the mediator unchanged.
        /// </summary>
        public void NotifyError(string message)
        {
            _notificationMediator.NotifyError(message);
        }

        public void NotifyInfo(string message)
        {
            _notificationMediator.NotifyInfo(message);
        }

        public void NotifyInfoByText(string message)
        {
            _notificationMediator.NotifyInfoByText(message);
        }
    }
}
