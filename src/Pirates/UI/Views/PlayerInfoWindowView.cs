/*
 * Player info window view. It fills its PlayerInfoField rows from a key/value map, shows the
 * avatar and clan gerb, and passes hero data to PlayerInfoHeroItemsView. Item clicks from the hero
 * view and clicks on the coordinates button are re-raised as its own events through OneListener
 * wrappers. These are hooked in OnEnable and released in OnDisable. The tab bar and dialog panel
 * are exposed for the mediator, which drives the conversation tab itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Pirates.Managers;
using Pirates.UI.Entity;
using Pirates.UI.Windows;


namespace Pirates.UI.Views
{
    public sealed class PlayerInfoWindowView : LocalizedWindowView
    {
        #region Editor

        [SerializeField]
        private List<PlayerInfoField> _fields;

        [SerializeField]
        private ImageOverride _imgAvatar;

        [SerializeField]
        private PlayerInfoHeroItemsView _heroItemsView;

        [SerializeField]
        private GerbView _gerbView;

        [SerializeField]
        private PostDialogWindowView _dialogsView;

        /// <summary>
        /// Internal so the window mediator can select the starting tab and listen for tab changes.
        /// </summary>
        [SerializeField]
        internal TabBarComponent TabBar;

        [SerializeField]
        private Button _btnCoordinates;

        #endregion

        #region Listeners

        /// <summary>
        /// The event accessors below only add and remove handlers on these OneListener instances,
        /// which the hero view and button callbacks invoke.
        /// </summary>
        private readonly OneListener<HeroSlotEntity> _onItemInfoClick
            = new OneListener<HeroSlotEntity>();

        public event Action<HeroSlotEntity> ItemInfoClick
        {
            add { _onItemInfoClick.Add(value); }
            remove { _onItemInfoClick.Remove(value); }
        }

        private readonly OneListener<HeroSlotEntity> _onItemClick
            = new OneListener<HeroSlotEntity>();

        public event Action<HeroSlotEntity> ItemClick
        {
            add { _onItemClick.Add(value); }
            remove { _onItemClick.Remove(value); }
        }

        private readonly OneListener _onCoordinatesClickListener = new OneListener();
        public event Action ON_COORDINATES_CLICK
        {
            add { _onCoordinatesClickListener.Add(value); }
            remove { _onCoordinatesClickListener.Remove(value); }
        }

        #endregion

        #region Unity

        protected override void OnEnable()
        {
            base.OnEnable();

            // Hero view clicks are forwarded only while this view is enabled.
            _heroItemsView.ItemClick += OnHeroItemsViewOnItemClick;
            _heroItemsView.ItemInfoClick += OnHeroItemsViewOnItemInfoClick;

            _btnCoordinates.onClick.AddListener(_onCoordinatesClickListener.Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _heroItemsView.ItemClick -= OnHeroItemsViewOnItemClick;
            _heroItemsView.ItemInfoClick -= OnHeroItemsViewOnItemInfoClick;

            // Removes every onClick listener on the button, not just the one added in OnEnable.
            _btnCoordinates.onClick.RemoveAllListeners();
        }

        #endregion

        #region ILocalizedComponent

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        #endregion

        #region Public Methods

        public void SetPlayerData(string playerName, AsyncSprite avatar, GerbEntity gerb, Dictionary<string, object> data)
        {
            // The window title shows the player's name.
            TitleLabel = playerName;

            AsyncImageUtils.SetSprite(_imgAvatar, avatar);

            _gerbView.SetContent(gerb);

            foreach (var field in _fields)
            {
                // A key missing from the map gives an empty string, which keeps the row visible
                // with blank text, while a null value from the map hides it.
                object value = data.ContainsKey(field.Key) ? data[field.Key] : string.Empty;
                field.Value = value;
            }
        }

        public void SetHeroData(string heroName, int level, int? nextLevel, AsyncSprite avatar, ExperienceInfo exp,
            HeroSlotEntity[] slotData, string maximumName)
        {
            // Pure pass-through to the hero items view.
            _heroItemsView.SetHeroData(heroName, level, nextLevel, avatar, exp, slotData, maximumName);
        }

        #endregion

        /// <summary>
        /// The conversation panel the window mediator binds its PlayerInfoDialogMediator to.
        /// </summary>
        public PostDialogWindowView DialogView { get { return _dialogsView; } }

        #region HeroItemsView

        private void OnHeroItemsViewOnItemInfoClick(HeroSlotEntity item)
        {
            _onItemInfoClick.Invoke(item);
        }

        private void OnHeroItemsViewOnItemClick(HeroSlotEntity item)
        {
            _onItemClick.Invoke(item);
        }

        #endregion
    }
}
