/*
 * Displays the active-fights list. Each entity becomes a FightActivePlaceholder row taken from a
 * pooled prefab factory, and the rows' clicks are relayed through this view's own FIGHT,
 * AUTO_FIGHT and INFO events. SetContent first releases every previous row, so each call replaces
 * the whole list, while GetViewById lets the mediator update one row's time in place. Awake
 * creates an inactive child named Pool for the factory, so released rows sit hidden until reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class FightsActiveWindowView : BaseWindowView
    {
        /// <summary>
        /// The top inset, in RectTransform offset units, applied when the window is not fullscreen.
        /// </summary>
        private const int RESOURCE_TOP_DELTA = 79;

        [SerializeField]
        Text _emptyTitle;

        [SerializeField]
        GameObject _empty;

        [SerializeField]
        GameObject _container;

        [SerializeField]
        GameObject _placeholderPrefab;

        [SerializeField]
        GameObject _currentPlaceholderPrefab;

        [SerializeField]
        RectTransform _rectTransform;

        /// <summary>
        /// Created in Awake; Clear and OnDestroy both use it, so neither may run before Awake.
        /// </summary>
        PrefabPoolFactory _factory;
        readonly OneListener<long> _autoFightLisener = new OneListener<long>();
        readonly OneListener<long> _fightListener = new OneListener<long>();
        readonly OneListener<long> _infoListener = new OneListener<long>();
        /// <summary>
        /// The rows now shown, in entity order, and the only rows GetViewById can find.
        /// </summary>
        readonly List<FightActivePlaceholder> _placeholders = new List<FightActivePlaceholder>();

        public event Action<long> AUTO_FIGHT
        {
            add
            {
                _autoFightLisener.Add(value);
            }
            remove
            {
                _autoFightLisener.Remove(value);
            }
        }
        public event Action<long> FIGHT
        {
            add
            {
                _fightListener.Add(value);
            }
            remove
            {
                _fightListener.Remove(value);
            }
        }
        public event Action<long> INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }
        /// <summary>
        /// The getter reads the empty object's own active flag; the setter keeps the empty object
        /// and the row container opposite, one shown and the other hidden.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _empty.activeSelf;
            }
            set
            {
                _empty.SetActive(value);
                _container.SetActive(!value);
            }
        }
        public string EmptyTitle
        {
            get
            {
                return _emptyTitle.text;
            }
            set
            {
                _emptyTitle.text = value;
            }
        }

        public void SetContent(Entity[] entities)
        {
            Clear();

            foreach (var entity in entities)
            {
                // IsCurrent only chooses which prefab the row comes from and is not copied onto
                // the row.
                var placeholder = InstantiatePlaceholder(entity.IsCurrent);
                // The row is attached to the container before its properties are set.
                AddToContainer(placeholder.gameObject);

                placeholder.FightId = entity.FightId;
                placeholder.AttackButton = entity.AttackButton;
                placeholder.AutoAttackButton = entity.AutoAttackButton;
                placeholder.ClanTitle = entity.ClanTitle;
                placeholder.ClanValue = entity.ClanValue;
                placeholder.CoordsTitle = entity.CoordsTitle;
                placeholder.CoordsValue = entity.CoordsValue;
                placeholder.Icon = entity.Icon;
                placeholder.IsAttack = entity.IsAttack;
                placeholder.Name = entity.Name;
                placeholder.RatingTitle = entity.RatingTitle;
                placeholder.RatingValue = entity.RatingValue;
                placeholder.TimeTitle = entity.TimeTitle;
                placeholder.TimeValue = entity.TimeValue;
                placeholder.CurrentBattle = entity.CurrentBattle;

                // The row's events are bound straight to this view's listener lists, so a row
                // click reaches whoever subscribed to the view.
                placeholder.FIGHT += _fightListener.Invoke;
                placeholder.INFO += _infoListener.Invoke;
                placeholder.AUTO_FIGHT += _autoFightLisener.Invoke;
                _placeholders.Add(placeholder);
            }
        }

        public FightActivePlaceholder GetViewById(long fightId)
        {
            // A linear search that returns null when no row has the id; if two rows share an id,
            // the first one in list order wins.
            return _placeholders.FirstOrDefault(x => x.FightId == fightId);
        }

        public void Clear()
        {
            foreach (var placeholder in _placeholders)
            {
                // Rows are handed back to the factory rather than destroyed.
                _factory.Release(placeholder.gameObject);
            }
            _placeholders.Clear();
        }
        
        public void SetFullscreen(bool value)
        {
            // For example, false gives offsetMax.y = -79, which lowers the top edge by 79, and
            // true gives 0, which keeps the top edge flush with the anchors.
            var closeButtonHide = value ? 0 : RESOURCE_TOP_DELTA;
            _rectTransform.offsetMax = new Vector2(_rectTransform.offsetMax.x, -closeButtonHide);
        }

        void Awake()
        {
            var pool = new GameObject("Pool");
            // The pool object is inactive, so any row parented under it stays hidden.
            pool.SetActive(false);
            gameObject.AddChild(pool);
            _factory = new PrefabPoolFactory(pool);
        }

        protected override void OnDestroy()
        {
            // Rows are released before the listeners are dropped and the base teardown runs, and
            // the factory's Collect comes last.
            Clear();
            _fightListener.RemoveAll();
            _infoListener.RemoveAll();
            base.OnDestroy();
            _factory.Collect();
        }

        FightActivePlaceholder InstantiatePlaceholder(bool isCurrent)
        {
            FightActivePlaceholder obj;
            if (isCurrent)
            {
                obj = _factory.Instantiate<FightActivePlaceholder>(_currentPlaceholderPrefab);
            }
            else
            {
                obj = _factory.Instantiate<FightActivePlaceholder>(_placeholderPrefab);
            }
            return obj;
            
        }

        void AddToContainer(GameObject child)
        {
            _container.AddChild(child);
        }

        /// <summary>
        /// Plain data for one row, filled by the mediator. SetContent copies each field onto a
        /// placeholder except IsCurrent, which only picks the prefab.
        /// </summary>
        public class Entity
        {
            public long FightId;
            public bool IsCurrent;
            public string AttackButton;
            public string AutoAttackButton;
            public string ClanTitle;
            public string ClanValue;
            public string CoordsTitle;
            public string CoordsValue;
            public AsyncSprite Icon;
            public bool IsAttack;
            public string Name;
            public string RatingTitle;
            public string RatingValue;
            public string TimeTitle;
            public string TimeValue;
            public string CurrentBattle;
        }
    }
}
