/*
 * Three tab views for the pool, march and garrison window. Each rebuilds its list of item
 * components from its model in OnModelChanged, passes every new item to the LocaleazableCreated
 * callback, and relays the item's click events through OneListener fields exposed as public
 * events. The march tab fills two pools, one for own marches and one for enemy marches; the pool
 * tab uses its own troop factory instead of the inherited element factory.
 */
using UnityEngine;
using Utilities;
using UnityEngine.UI;
using Pirates.UI.Models;
using Pirates.UI.Items;
using Core;

namespace Pirates.UI.Views
{
    public sealed class PoolTabView : GenericPoolMarchGarrisonsTabView<PoolModel>, ILocalizeableContainer
    {
        /// <summary>
        /// Callback from the localization container; each created item is passed to it before its
        /// model is set.
        /// </summary>
        private System.Action<UnityEngine.Component> _localeazableCreated;

        [SerializeField]
        private ComponentPoolFactory _generalNumberTroops;
        [SerializeField]
        private GameObject _goBackground;

        /// <summary>
        /// Backing store for ON_INFO_CLICK; the event accessors add and remove handlers here
        /// instead of in a plain delegate field.
        /// </summary>
        private readonly OneListener<TroopModel> _onInfoClickListener = new OneListener<TroopModel>();

        public PoolTabView()
        {
        }

        public event System.Action<TroopModel> ON_INFO_CLICK
        {
            add
            {
                _onInfoClickListener.Add(value);
            }

            remove
            {
                _onInfoClickListener.Remove(value);
            }
        }

        /// <summary>
        /// Exposes the item-created callback through ILocalizeableContainer; the window view
        /// registers this tab with AddContainer.
        /// </summary>
        public System.Action<UnityEngine.Component> LocaleazableCreated
        {
            get
            {
                return _localeazableCreated;
            }

            set
            {
                _localeazableCreated = value;
            }
        }

        /// <summary>
        /// Rebuilds the troop list: the base toggles the warning, then the background and troop
        /// factory are shown only when a count exists. Existing troop items are released before one
        /// TroopItem is taken per troop, in model order. Troops are still bound even when the
        /// factory object is hidden.
        /// </summary>
        protected override void OnModelChanged(PoolModel model)
        {
            base.OnModelChanged(model);
            _goBackground.SetActive(model.GeneralNumbersCount.HasValue);
            _generalNumberTroops.gameObject.SetActive(model.GeneralNumbersCount.HasValue);
            _generalNumberTroops.ReleaseAllInstances();
            foreach (var troop in model.Troops)
            {
                var itemComponent = _generalNumberTroops.Get<TroopItem>();
                _localeazableCreated.SafeInvoke(itemComponent);
                // Each item's info click is routed through OnTroopItemInfoClicked to the tab's own
                // listener.
                itemComponent.ON_INFO_CLICK += OnTroopItemInfoClicked;
                // The model is assigned last, after the callback and click handler are attached.
                itemComponent.Model = troop;
            }
        }


        /// <summary>
        /// Forwards a troop info click to whoever subscribed to ON_INFO_CLICK.
        /// </summary>
        private void OnTroopItemInfoClicked(TroopModel troopModel)
        {
            _onInfoClickListener.SafeInvoke(troopModel);
        }
    }

    /// <summary>
    /// Lists own marches from the inherited element factory and enemy marches from a second pool,
    /// and relays each per-item button as its own event.
    /// </summary>
    public sealed class MarchTabView : GenericPoolMarchGarrisonsTabView<MarchesModel>, ILocalizeableContainer
    {
        private System.Action<UnityEngine.Component> _localeazableCreated;

        [SerializeField]
        private ComponentPoolFactory _enemyMarchesPool;

        /// <summary>
        /// One listener per relayed event; own-march items feed five of them and enemy-march items
        /// feed only the enemy details one.
        /// </summary>
        private readonly OneListener<MarchModel> _onBtnInfoClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onDetailsClickListener = new OneListener<MarchModel>();
        private readonly OneListener<EnemyMarchModel> _onEnemyDetailsClickListener = new OneListener<EnemyMarchModel>();
        private readonly OneListener<MarchModel> _onCancelClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onAccelerateClickListener = new OneListener<MarchModel>();
        private readonly OneListener<MarchModel> _onAutoAttackClickListener = new OneListener<MarchModel>();

        public MarchTabView()
        {
        }

        public event System.Action<MarchModel> ON_BTN_INFO_CLICK
        {
            add
            {
                _onBtnInfoClickListener.Add(value);
            }

            remove
            {
                _onBtnInfoClickListener.Remove(value);
            }
        }

        public event System.Action<MarchModel> ON_DETAILS_CLICK
        {
            add
            {
                _onDetailsClickListener.Add(value);
            }

            remove
            {
                _onDetailsClickListener.Remove(value);
            }
        }

        public event System.Action<EnemyMarchModel> ON_ENEMY_DETAILS_CLICK
        {
            add
            {
                _onEnemyDetailsClickListener.Add(value);
            }

            remove
            {
                _onEnemyDetailsClickListener.Remove(value);
            }
        }

        public event System.Action<MarchModel> ON_CANCEL_CLICK
        {
            add
            {
                _onCancelClickListener.Add(value);
            }

            remove
            {
                _onCancelClickListener.Remove(value);
            }
        }

        public event System.Action<MarchModel> ON_ACCELERATE_CLICK
        {
            add
            {
                _onAccelerateClickListener.Add(value);
            }

            remove
            {
                _onAccelerateClickListener.Remove(value);
            }
        }

        public event System.Action<MarchModel> ON_AUTO_ATTACK_CLICK
        {
            add
            {
                _onAutoAttackClickListener.Add(value);
            }

            remove
            {
                _onAutoAttackClickListener.Remove(value);
            }
        }

        public System.Action<UnityEngine.Component> LocaleazableCreated
        {
            get
            {
                return _localeazableCreated;
            }

            set
            {
                _localeazableCreated = value;
            }
        }

        /// <summary>
        /// Order matters: both pools are reset before any item is taken, and HideUnusedInstances
        /// runs on each only after its items are filled. SetActiveElements toggles only the
        /// inherited factory; the enemy pool's active state is not touched here.
        /// </summary>
        protected override void OnModelChanged(MarchesModel model)
        {
            base.OnModelChanged(model);
            SetActiveElements(model.GeneralNumbersCount.HasValue);
            PutInstancesToPool();
            _enemyMarchesPool.PutInstancesToPool();
            foreach (var march in model.Marches)
            {
                var itemComponent = GetElement<MarchItem>();
                _localeazableCreated.SafeInvoke(itemComponent);
                // Item events are bound straight to each listener's Invoke, so the item's argument
                // reaches the tab's subscribers unchanged, without a forwarding method as in the
                // pool tab.
                itemComponent.ON_BTN_INFO_CLICK += _onBtnInfoClickListener.Invoke;
                itemComponent.ON_ACCELERATE_CLICK += _onAccelerateClickListener.Invoke;
                itemComponent.ON_CANCEL_CLICK += _onCancelClickListener.Invoke;
                itemComponent.ON_DETAILS_CLICK += _onDetailsClickListener.Invoke;
                itemComponent.ON_AUTO_ATTACK_CLICK += _onAutoAttackClickListener.Invoke;
                itemComponent.Model = march;
            }

            foreach (var enemyMarch in model.EnemyMarches)
            {
                // Enemy items come from the separate pool and expose only a details click.
                var itemComponent = _enemyMarchesPool.Get<EnemyMarchItem>();
                _localeazableCreated.SafeInvoke(itemComponent);
                itemComponent.ON_DETAILS_CLICK += _onEnemyDetailsClickListener.Invoke;
                itemComponent.Model = enemyMarch;
            }
            // The enemy pool is trimmed right after its loop; the inherited pool is trimmed last.
            _enemyMarchesPool.HideUnusedInstances();

            HideUnusedInstances();
        }
    }

    /// <summary>
    /// Lists garrisons from the inherited element factory and relays their cancel, details and
    /// coordinates clicks.
    /// </summary>
    public sealed class GarrisonsTabView : GenericPoolMarchGarrisonsTabView<GarrisonsModel>, ILocalizeableContainer
    {
        private System.Action<UnityEngine.Component> _localeazableCreated;

        private readonly OneListener<GarrisonModel> _onDetailsClickListener = new OneListener<GarrisonModel>();
        private readonly OneListener<GarrisonModel> _onCancelClickListener = new OneListener<GarrisonModel>();
        /// <summary>
        /// Coordinates clicks carry a Point rather than the garrison model.
        /// </summary>
        private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();

        public GarrisonsTabView()
        {
        }

        public event System.Action<GarrisonModel> ON_DETAILS_CLICK
        {
            add
            {
                _onDetailsClickListener.Add(value);
            }

            remove
            {
                _onDetailsClickListener.Remove(value);
            }
        }

        public event System.Action<GarrisonModel> ON_CANCEL_CLICK
        {
            add
            {
                _onCancelClickListener.Add(value);
            }

            remove
            {
                _onCancelClickListener.Remove(value);
            }
        }

        public event System.Action<Point> ON_COORDINATES_CLICK
        {
            add
            {
                _onCoordinatesClickListener.Add(value);
            }

            remove
            {
                _onCoordinatesClickListener.Remove(value);
            }
        }

        public System.Action<UnityEngine.Component> LocaleazableCreated
        {
            get
            {
                return _localeazableCreated;
            }

            set
            {
                _localeazableCreated = value;
            }
        }

        /// <summary>
        /// Same reset, fill and HideUnusedInstances order as the march tab, with a single pool;
        /// items are bound to model.Garrisons in list order.
        /// </summary>
        protected override void OnModelChanged(GarrisonsModel model)
        {
            base.OnModelChanged(model);
            SetActiveElements(model.GeneralNumbersCount.HasValue);
            PutInstancesToPool();
            foreach (var garrison in model.Garrisons)
            {
                var itemComponent = GetElement<GarrisonItem>();
                _localeazableCreated.SafeInvoke(itemComponent);
                itemComponent.ON_CANCEL_CLICK += _onCancelClickListener.Invoke;
                itemComponent.ON_DETAILS_CLICK += _onDetailsClickListener.Invoke;
                itemComponent.ON_COORDINATES_CLICK += _onCoordinatesClickListener.Invoke;
                itemComponent.Model = garrison;
            }

            HideUnusedInstances();
        }
    }
}
