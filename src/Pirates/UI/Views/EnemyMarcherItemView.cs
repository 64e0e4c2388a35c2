/*
 * Renders one marcher of an enemy march, either its initiator or a participant. It shows avatar,
 * name, coordinates, a hero panel, pooled troop and bonus lists and section headers, with each
 * part's visibility set by the EnemyMarchDetailType access flags in the model. Its button clicks
 * and troop item clicks are re-raised through its own events, carrying the marcher's user id,
 * coordinates or troop model. All rendering happens in OnApplyModel, and button listeners are
 * attached in OnEnable and cleared in OnDisable.
 */
using System.Collections.Generic;
using Core;
using Pirates.UI.Items;
using Pirates.UI.Models;
using Pirates.UI.WindowsData;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public sealed class EnemyMarcherItemView : BehaviourWithModel<EnemyMarcherModel>
    {
        #region Inspector

        [SerializeField]
        private ImageOverride _imgIcon;

        [SerializeField]
        private Text _txtName;

        [SerializeField]
        private ButtonLabel _btnCoordinates;

        [SerializeField]
        private ButtonBehaviour _btnInfo;

        [SerializeField]
        private ButtonBehaviour _btnHero;

        [SerializeField]
        private GameObject _noHeroPanel;

        [SerializeField]
        private GameObject _hasHeroPanel;

        [SerializeField]
        private ImageOverride _imgHeroIcon;

        [SerializeField]
        private Text _txtHeroName;

        [SerializeField]
        private Text _txtHeroLevel;

        [SerializeField]
        private GameObject _goHeroWarningPanel;

        #endregion

        #region Pools

        [SerializeField]
        private ComponentPoolFactory _troopsPoolFactory;

        [SerializeField]
        private ComponentPoolFactory _bonusesPoolFactory;

        [SerializeField]
        private ComponentPoolFactory _heroBonusesPoolFactory;

        #endregion

        #region Panels

        [SerializeField]
        private GameObject _goTroopsWarning;

        [SerializeField]
        private GameObject _goHeroWarningContainer;

        [SerializeField]
        private GameObject _goHeroContainer;

        [SerializeField]
        private GameObject _goNoBonuses;

        [SerializeField]
        private GameObject _goHeroBonusesWarning;

        #endregion

        [SerializeField]
        private GameObject _goParticipant;

        [SerializeField]
        private EnemyMarchPanelHeaderView _participantHeader;

        [SerializeField]
        private EnemyMarchPanelHeaderView _heroHeader;

        [SerializeField]
        private EnemyMarchPanelHeaderView _troopsHeader;

        [SerializeField]
        private EnemyMarchPanelHeaderView _bonusesHeader;

        [SerializeField]
        private EnemyMarchPanelHeaderView _heroBonusesHeader;
        
        /// <summary>
        /// The parent window hooks its own listeners' Invoke onto these events.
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
            _btnInfo.onClick.AddListener(OnBtnInfoClick);
            _btnHero.onClick.AddListener(OnBtnHeroInfoClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _btnCoordinates.onClick.RemoveAllListeners();
            _btnInfo.onClick.RemoveAllListeners();
            _btnHero.onClick.RemoveAllListeners();
        }

        protected override void OnApplyModel(EnemyMarcherModel model)
        {
            base.OnApplyModel(model);

            // A null model returns before any element is touched, so the item keeps whatever it
            // showed last.
            if (model == null)
            {
                return;
            }

            // A non-empty title shows the participant header and turns off the decor of the other
            // headers.
            var hasName = !string.IsNullOrEmpty(model.Title);
            // The participant block appears only for marchers other than the initiator.
            _goParticipant.SetActive(!model.IsInitiator);
            _participantHeader.Name = model.Title;
            _participantHeader.SetActive(hasName);
            _troopsHeader.Name = model.TotalTroopsTitle;

            ShowElementsByAccessLevel(model.AccessLevel);

            AsyncImageUtils.SetSprite(_imgIcon, model.AvatarEnemy);
            _txtName.text = model.SenderName;

            
            var hasHeroPanelAccess = model.AccessLevel.HasFlag(EnemyMarchDetailType.Hero);
            // Both hero panels need the Hero flag: with it and no hero only the empty panel shows,
            // and without it both are hidden.
            _noHeroPanel.SetActive(hasHeroPanelAccess && !model.HasHero);
            _hasHeroPanel.SetActive(hasHeroPanelAccess && model.HasHero);
            // Hero texts are filled whenever a hero exists, even when the Hero flag keeps its
            // panel hidden.
            if (model.HasHero)
            {
                _txtHeroName.text = model.HeroName;
                AsyncImageUtils.SetSprite(_imgHeroIcon, model.HeroIcon);
                _txtHeroLevel.text = model.HeroLevel.ToString();
            }

            // Each list is released and rebuilt in full on every apply, and troop items forward
            // clicks to this item's troop info event.
            _troopsPoolFactory.ReleaseAllInstances();
            foreach (var troopModel in model.Troops)
            {
                var troopItem = _troopsPoolFactory.Get<TroopItem>();
                troopItem.ON_INFO_CLICK += _onTroopInfoClickListener.Invoke;
                troopItem.Model = troopModel;
            }

            _btnCoordinates.text = model.Coordinates;

            _bonusesPoolFactory.ReleaseAllInstances();
            foreach (var bonusDescription in model.Bonuses)
            {
                var bonusItem = _bonusesPoolFactory.Get<BonusItemView>();
                bonusItem.SetData(bonusDescription);
            }

            var hasBonusesAccess = model.AccessLevel.HasFlag(EnemyMarchDetailType.Bonuses);
            // The empty-bonuses panel needs the Bonuses flag, so missing access never looks like
            // having no bonuses.
            _goNoBonuses.SetActive(hasBonusesAccess && model.Bonuses.Count == 0);

            _heroBonusesPoolFactory.ReleaseAllInstances();
            foreach (var heroBonusDescription in model.HeroBonuses)
            {
                var bonusItem = _heroBonusesPoolFactory.Get<BonusItemView>();
                bonusItem.SetData(heroBonusDescription);
            }

            _heroHeader.EnableDecor(!hasName);
            _troopsHeader.EnableDecor(!hasName);
            _bonusesHeader.EnableDecor(!hasName);
            _heroBonusesHeader.EnableDecor(!hasName);
        }

        protected override void OnModelChanged(EnemyMarcherModel model)
        {
        }

        private void ShowElementsByAccessLevel(EnemyMarchDetailType accessLevel)
        {
            var hasPlayerAccess = accessLevel.HasFlag(EnemyMarchDetailType.Player);
            _btnInfo.gameObject.SetActive(hasPlayerAccess);

            // The troops warning shows whenever the Troops flag is missing.
            _goTroopsWarning.SetActive(!accessLevel.HasFlag(EnemyMarchDetailType.Troops));

            // The hero warning shows for Troops without Hero, or TotalTroopsNumber without Troops:
            // TotalTroopsNumber alone gives true, Troops|Hero gives false.
            var showHeroWarningContainer = accessLevel.HasFlag(EnemyMarchDetailType.Troops) && !accessLevel.HasFlag(EnemyMarchDetailType.Hero);
            showHeroWarningContainer = showHeroWarningContainer || accessLevel.HasFlag(EnemyMarchDetailType.TotalTroopsNumber) && !accessLevel.HasFlag(EnemyMarchDetailType.Troops);
            _goHeroWarningContainer.SetActive(showHeroWarningContainer);

            // Lists are hidden by deactivating the pool factory's object; OnApplyModel still fills
            // them.
            _troopsPoolFactory.gameObject.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Troops));

            _goHeroContainer.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Hero));
            
            _bonusesPoolFactory.gameObject.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Bonuses));

            // The hero bonus warning shows with Bonuses but without HeroBonuses.
            _goHeroBonusesWarning.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Bonuses) && !accessLevel.HasFlag(EnemyMarchDetailType.HeroBonuses));
            _heroBonusesPoolFactory.gameObject.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.HeroBonuses));

            // The hero header follows TotalTroopsNumber, while both bonus headers follow Bonuses.
            _heroHeader.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.TotalTroopsNumber));
            _bonusesHeader.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Bonuses));
            _heroBonusesHeader.SetActive(accessLevel.HasFlag(EnemyMarchDetailType.Bonuses));
        }

        private void OnBtnInfoClick()
        {
            // Reads Model, so it needs a non-null model to have been applied.
            _onInfoClickListener.SafeInvoke(Model.MarcherInfo.UserId);
        }

        private void OnBtnHeroInfoClick()
        {
            _onHeroClickListener.SafeInvoke(Model.MarcherInfo.UserId);
        }

        private void OnCoordinatesClick()
        {
            _onCoordinatesClickListener.SafeInvoke(Model.MarcherInfo.Coordinates);
        }
    }
}
