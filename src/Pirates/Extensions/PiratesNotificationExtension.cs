/*
 * Sets up notification services: NotificationManager linked as INotificationManager, one
 * HudNotificationManager instance created here and linked as IHudNotification under
 * hudNotificationManager, a ColorLevelItemConfigurator instance, and IncomingMarchesHudManager
 * passed as a type instead of an instance.
 */
using Context;
using Injection;
using Pirates.Managers;
using Pirates.UI.Components;

namespace Pirates.Extensions
{
    public class PiratesNotificationExtension : Context.IExtension
    {
        public void Extend(Context.IContext context)
        {
			var hudNotification = new HudNotificationManager();
        	context.Install(new Link<NotificationManager, INotificationManager>("notification"));
            context.Install(new Link( hudNotification, typeof(IHudNotification), "hudNotificationManager"));
            context.Install(new Link( hudNotification, typeof(IHudNotification), "hudNotificationManager"));
			context.Install(new ColorLevelItemConfigurator());
			context.Install(typeof(IncomingMarchesHudManager));
        }
    }
}
