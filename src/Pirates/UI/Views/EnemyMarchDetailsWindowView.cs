/*
 * Window view that renders an EnemyMarchDetailsModel. It fills a summary march item, defender
 * avatar, coordinates button and warning text, then a pooled list whose first entry is the march
 * itself, followed by its marchers. Clicks from its own buttons and from every pooled marcher item
 * come out through this view's events, which the mediator subscribes to. Button listeners are
 * attached on enable and cleared on disable, and a null model releases the pooled items.
 */
using System.Collections.Generic;
using Core;
using Map;
using Pirates.UI.Items;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class EnemyMarchDetailsWindowView : LocalizedWindowViewWithModel<EnemyMarchDetailsModel>
    {
        #region Inspector

        [SerializeField]
        private EnemyMarchItem _marchItem;

        [SerializeField]
        private ComponentPoolFactory _marchersPoolFactory;

        [SerializeField]
        private ScrollRect _marchersScroll;

        [SerializeField]
        private ImageOverride _imgDefenderAvatar;

        [SerializeField]
        private ButtonLabel _btnCoordinates;

        [SerializeField]
        private Text _txtConditionUpgradeWarning;

        [SerializeField]
        private ButtonBehaviour _btnMoveToUpgrade;

        #endregion

        /// <summary>
        /// Kept so the button handlers can read the current march's user id and coordinates; they
        /// rely on a non-null model having been applied.
        /// </summary>
        private EnemyMarchDetailsModel _detailsModel;

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // Passing true includes inactive children, so fields on hidden elements are localized
            // too.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        /// <summary>
        /// Pooled marcher items feed their events into these same listeners through Invoke, so one
        /// subscription from the mediator covers clicks from the window and from every item.
        /// </summary>
        private readonly OneListener<int> _onInfoClickListener = new OneListener<int>();
        public event System.Action<int> ON_INFO_CLICK
        {
            add { _onInfoClickListener.Add(value); }
            remove { _onInfoClickListener.Remove(value); }
        }

        private readonly OneListener<TroopModel> _onTroopInfoClickListener = new OneListener<TroopModel>();
        public event System.Action<TroopModel> ON_TROOP_INFO_CLICK
        {
            add { _onTroopInfoClickListener.Add(value); }
            remove { _onTroopInfoClickListener.Remove(value); }
        }

        private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();
        public event System.Action<Point> ON_COORDINATES_CLICK
        {
            add { _onCoordinatesClickListener.Add(value); }
            remove { _onCoordinatesClickListener.Remove(value); }
        }

        private readonly OneListener _onMoveToUpgradeClickListener = new OneListener();
        public event System.Action ON_MOVETO_UPGRADE_CLICK
        {
            add { _onMoveToUpgradeClickListener.Add(value); }
            remove { _onMoveToUpgradeClickListener.Remove(value); }
        }

        private readonly OneListener<int> _onHeroClickListener = new OneListener<int>();
        public event System.Action<int> ON_HERO_CLICK
        {
            add { _onHeroClickListener.Add(value); }
            remove { _onHeroClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _btnCoordinates.onClick.AddListener(OnCoordinatesClick);
            _btnMoveToUpgrade.onClick.AddListener(OnMoveToUpgradeClick);
            _marchItem.BtnDetails.onClick.AddListener(OnBtnInfoClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // RemoveAllListeners drops every listener on these buttons, not only those added in
            // OnEnable.
            _btnCoordinates.onClick.RemoveAllListeners();
            _btnMoveToUpgrade.onClick.RemoveAllListeners();
            _marchItem.BtnDetails.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(EnemyMarchDetailsModel detailsModel)
        {
            // Zero is the bottom of a ScrollRect's vertical range, so each new model starts
            // scrolled to the end.
            _marchersScroll.verticalNormalizedPosition = 0;
            _detailsModel = detailsModel;
            // Cleared first so the summary item never keeps the previous march when the new model
            // is null.
            _marchItem.Model = null;

            if (detailsModel == null)
            {
                _marchersPoolFactory.ReleaseAllInstances();
                return;
            }

            var march = detailsModel.March;

            _marchItem.Model = march;
            AsyncImageUtils.SetSprite(_imgDefenderAvatar, march.Avatar);
            ShowElementsByAccessLevel(march.AccessLevel);
            _btnCoordinates.text = march.Coordinates;
            _txtConditionUpgradeWarning.text = detailsModel.ConditionUpgradeWarningText;

            // The march itself goes first, as it is also an EnemyMarcherModel; a march with two
            // marchers yields three entries.
            var items = new List<EnemyMarcherModel> { march };
            items.AddRange(march.Marchers);

            // All instances go back to the pool, requested ones are reused, and
            // HideUnusedInstances hides the rest, so five earlier items and three new ones leave
            // two hidden.
            _marchersPoolFactory.PutInstancesToPool();

            var i = 2;
            foreach (var enemyMarcherModel in items)
            {
                var marcher = _marchersPoolFactory.Get<EnemyMarcherItemView>(i++);

                marcher.ON_COORDINATES_CLICK += _onCoordinatesClickListener.Invoke;
                marcher.ON_INFO_CLICK += _onInfoClickListener.Invoke;
                marcher.ON_TROOP_INFO_CLICK += _onTroopInfoClickListener.Invoke;
                marcher.ON_HERO_CLICK += _onHeroClickListener.Invoke;
                marcher.Model = enemyMarcherModel;

                // Registers each item as a localized field.
                AddLocalizedField(marcher);
            }

            _marchersPoolFactory.HideUnusedInstances();
        }
        
        private void ShowElementsByAccessLevel(EnemyMarchDetailType accessLevel)
        {
            var hasPlayerAccess = accessLevel.HasFlag(EnemyMarchDetailType.Player);
            // The summary item's details button is shown only with the Player access flag.
            _marchItem.BtnDetails.gameObject.SetActive(hasPlayerAccess);
        }

        private void OnBtnInfoClick()
        {
            _onInfoClickListener.SafeInvoke(_detailsModel.March.MarchInfo.UserId);
        }

        private void OnMoveToUpgradeClick()
        {
            _onMoveToUpgradeClickListener.SafeInvoke();
        }

        private void OnCoordinatesClick()
        {
            _onCoordinatesClickListener.SafeInvoke(_detailsModel.March.MarchInfo.Coordinates);
        }
    }
}
