/*
 * Maps the three notification-related mediators to their view prefab paths, among them the
 * EnemyMarchesHudMediator that the incoming march HUD shows and hides.
 */
using Context;
using MVC.Mediator;
using MVC.Notification;
using Pirates;
using Pirates.Notification;
using Pirates.UI;
using UnityEngine;

namespace Pirates.Managers
{
    public class NotificationMediatorConfiguration : NotificationMediatorConfigurationBase
    {
        public override void Config(IContext context)
        {
            // Only the HUD mapping passes true as the second argument; the other two pass false.
            Map<NotificationHudMediator, NotificationHudView>("GUI/Prefabs/HUD/Notification/Notification - Hud",true);
            Map<EnemyMarchesHudMediator, EnemyMarchesHudView>("GUI/Prefabs/HUD/BattleHud/BattleAttack - Frame", false);
            Map<NotificationMediator, NotificationView>("GUI/Prefabs/Notification/NotificationContainer", false);
        }
    }
}
