/*
 * Creates the notification HUD mediator once a user is known. If Config runs before a user exists,
 * it waits for location loading events and requests NotificationHudMediator on the first one with
 * a user, then stops listening.
 */
using Context;
using Locations;
using MVC;
using MVC.Notification;
using Pirates.Notification;
using Pirates.Types;
using UnityEngine;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
    public class NotificationHudConfiguration : MVC.Configurations.IConfigurable
    {
        [Injection.Inject]
        private NotificationMediatorManager _mediator;

        [Injection.Inject]
        private LocationModel _locationModel;

        public void Config(IContext context)
        {
            // When a user is already present at this point, no subscription is made and this class
            // requests nothing.
            if (_locationModel.User == null)
            {
                _locationModel.Loading += LocationModelOnLoading;
            }
        }

        private void LocationModelOnLoading(Location location)
        {
            // Unsubscribing before creating the mediator means it is requested only once, even if
            // further locations load.
            if (_locationModel.User)
            {
                _locationModel.Loading -= LocationModelOnLoading;
                _mediator.Get<NotificationHudMediator>();
            }
        }
    }
}
