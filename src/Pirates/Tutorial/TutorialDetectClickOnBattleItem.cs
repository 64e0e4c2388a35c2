/*
 * Click-detection step for an enemy battle placeholder. Once the link appears, it points the
 * tutorial arrow at the placeholder's icon image and then passes this action to an optional
 * callback.
 */
using System;
using Injection;
using JetBrains.Annotations;
using Locations;
using Locations.Logics;
using MVC.HUD;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class TutorialDetectClickOnBattleItem: TutorialDetectClickWithoutScroll
    {
        private readonly Action<TutorialDetectClickOnBattleItem> _onLinked;

        [Inject]
        [UsedImplicitly]
        private LocationModel _locationModel;

        public TutorialDetectClickOnBattleItem(UILinkKey key, ArrowDirection rotation, Action<TutorialDetectClickOnBattleItem> onLinked = null)
            : base(key, rotation, false)
        {
            _onLinked = onLinked;
        }

        protected override void OnLinkAdded(Component component)
        {
            base.OnLinkAdded(component);

            // Points at the placeholder's icon image, found by the same key, rather than at the
            // linked component itself.
            TutorialManager.PointTarget = UILinkStorageManager.GetComponent<HUDEnemyBattlePlaceholder>(_key).ImageIcon;
            _onLinked.SafeInvoke(this);
        }
    }
}
