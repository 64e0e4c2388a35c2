/*
 * Renders a WindowDetailsModel for either a march or a garrison and turns clicks into events for a
 * mediator. Each public event forwards add and remove to a private OneListener; OnEnable wires
 * those listeners to child items and buttons, and OnDisable unwires them. OnModelChanged first
 * resets the shared sections (item visibility, hero panels, troop list) from the base model. Then
 * one TryToSetData overload, picked by the model's runtime type, fills the march-only or
 * garrison-only parts and may hide shared sections again. Troop and resource lists are filled from
 * pooled TroopItem instances that are reused on each refresh.
 */
using System;
using System.Collections.Generic;
using Map;
using Pirates.UI.Items;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Object = UnityEngine.Object;

namespace Pirates.UI.Views
{
    public sealed class MarchGarrisonsDetailsWindowView : LocalizedWindowViewWithModel<WindowDetailsModel>
    {
        [SerializeField]
        private MarchItem _marchItem;

        [SerializeField]
        private GarrisonItem _garrisonItem;
        
        [SerializeField]
        private GameObject _goHeroTitle;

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
        private ButtonBehaviour _btnHero;

        [SerializeField]
        private Text _txtTotalTroops;

        [SerializeField]
        private Text _txtResourcesName;

        [SerializeField]
        private ComponentPoolFactory _troopsPoolFactory;

        [SerializeField]
        private ComponentPoolFactory _resourcesPoolFactory;

        [SerializeField]
        private ImageOverride _imgMarchAttackerAvatar;

        [SerializeField]
        private Button _btnMarchAttackerInfo;

        [SerializeField]
        private Button _btnMarchAttackerIconInfo;

        [SerializeField]
        private ButtonLabel _btnMarchCoordinates;

        /// <summary>
        /// Each listener backs the public event of matching name below; subscribers are stored
        /// here, and OnEnable connects the listener's Invoke to its UI source.
        /// </summary>
        private readonly OneListener<MarchModel> _onMarchInfoClickListener = new OneListener<MarchModel>();

        private readonly OneListener<MarchModel> _onMarchCancelClickListener = new OneListener<MarchModel>();

        private readonly OneListener<MarchModel> _onMarchAccelerateClickListener = new OneListener<MarchModel>();
        
        private readonly OneListener<GarrisonModel> _onGarrisonCancelClickListener = new OneListener<GarrisonModel>();

        private readonly OneListener<TroopModel> _onTroopInfoClickListener = new OneListener<TroopModel>();

        private readonly OneListener<TroopModel> _onResourceInfoClickListener = new OneListener<TroopModel>();

        private readonly OneListener<Point> _onCoordinatesClickListener = new OneListener<Point>();

        private readonly OneListener _onHeroClickListener = new OneListener();


        public event Action<MarchModel> ON_MARCH_INFO_CLICK
        {
            add
            {
                _onMarchInfoClickListener.Add(value);
            }
            remove
            {
                _onMarchInfoClickListener.Remove(value);
            }
        }

        public event Action<MarchModel> ON_MARCH_CANCEL_CLICK
        {
            add
            {
                _onMarchCancelClickListener.Add(value);
            }
            remove
            {
                _onMarchCancelClickListener.Remove(value);
            }
        }

        public event Action<MarchModel> ON_MARCH_ACCELERATE_CLICK
        {
            add
            {
                _onMarchAccelerateClickListener.Add(value);
            }
            remove
            {
                _onMarchAccelerateClickListener.Remove(value);
            }
        }
        
        public event Action<GarrisonModel> ON_GARRISON_CANCEL_CLICK
        {
            add
            {
                _onGarrisonCancelClickListener.Add(value);
            }
            remove
            {
                _onGarrisonCancelClickListener.Remove(value);
            }
        }

        public event Action<TroopModel> ON_TROOP_INFO_CLICK
        {
            add
            {
                _onTroopInfoClickListener.Add(value);
            }
            remove
            {
                _onTroopInfoClickListener.Remove(value);
            }
        }

        public event Action<TroopModel> ON_RESOURCE_INFO_CLICK
        {
            add
            {
                _onResourceInfoClickListener.Add(value);
            }
            remove
            {
                _onResourceInfoClickListener.Remove(value);
            }
        }

        public event Action<Point> ON_COORDINATES_CLICK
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

        public event Action ON_HERO_CLICK
        {
            add
            {
                _onHeroClickListener.Add(value);
            }
            remove
            {
                _onHeroClickListener.Remove(value);
            }
        }

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get
            {
                // Passing true includes inactive children, so fields inside currently hidden
                // sections are localized too.
                return base.GetComponentsInChildren<ALocalizedField>(true);
            }
        } 
        
        protected override void OnEnable()
        {
            base.OnEnable();

            // Both attacker buttons share one handler, which sends the current model's march to
            // the info listener.
            _btnMarchAttackerIconInfo.onClick.AddListener(OnMarchAttackerInfoClick);
            _btnMarchAttackerInfo.onClick.AddListener(OnMarchAttackerInfoClick);
            _marchItem.ON_ACCELERATE_CLICK += _onMarchAccelerateClickListener.Invoke;
            _marchItem.ON_CANCEL_CLICK += _onMarchCancelClickListener.Invoke;
            
            _garrisonItem.ON_CANCEL_CLICK += _onGarrisonCancelClickListener.Invoke;
            _garrisonItem.ON_COORDINATES_CLICK += _onCoordinatesClickListener.Invoke;
            
            _btnHero.onClick.AddListener(_onHeroClickListener.Invoke);
            
            _btnMarchCoordinates.onClick.AddListener(OnBtnMarchCoordinatesClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners drops every listener added from script to these buttons, not only
            // the ones OnEnable added.
            _btnMarchAttackerIconInfo.onClick.RemoveAllListeners();
            _btnMarchAttackerInfo.onClick.RemoveAllListeners();
            // Removal matches the earlier add because both use the same listener instance's Invoke
            // method group, giving delegates with equal target and method.
            _marchItem.ON_ACCELERATE_CLICK -= _onMarchAccelerateClickListener.Invoke;
            _marchItem.ON_CANCEL_CLICK -= _onMarchCancelClickListener.Invoke;
            
            _garrisonItem.ON_CANCEL_CLICK -= _onGarrisonCancelClickListener.Invoke;
            _garrisonItem.ON_COORDINATES_CLICK -= _onCoordinatesClickListener.Invoke;
            
            _btnHero.onClick.RemoveAllListeners();
            
            _btnMarchCoordinates.onClick.RemoveAllListeners();
        }

        protected override void OnModelChanged(WindowDetailsModel model)
        {
            // Visibility is set before the null check, so a null model hides both items; clearing
            // both Models leaves the overload below to assign only the matching one.
            _garrisonItem.gameObject.SetActive(model is GarrisonWindowDetailsModel);
            _marchItem.gameObject.SetActive(model is MarchWindowDetailsModel);
            
            _garrisonItem.Model = null;
            _marchItem.Model = null;
            
            if (model == null)
            {
                return;
            }

            // Shared sections are reset to shown on every refresh, because a Resources march hides
            // them later and a following model must get them back.
            _troopsPoolFactory.gameObject.SetActive(true);
            // Toggles the object two levels above the label, so the label's whole enclosing group
            // shows or hides together.
            _txtTotalTroops.transform.parent.parent.gameObject.SetActive(true);
            _goHeroTitle.SetActive(true);
            _noHeroPanel.SetActive(!model.MapCampaignModel.HasHero);
            _hasHeroPanel.SetActive(model.MapCampaignModel.HasHero);

            if (model.MapCampaignModel.HasHero)
            {
                _txtHeroName.text = model.MapCampaignModel.HeroName;
                _imgHeroIcon.SetSprite(model.MapCampaignModel.HeroIcon);
                _txtHeroLevel.text = model.MapCampaignModel.HeroLevel.ToString();
            }

            _txtTotalTroops.text = model.MapCampaignModel.CountUnitsText;
            // The resources group starts hidden here; only the march overload can show it again.
            _txtResourcesName.transform.parent.parent.gameObject.SetActive(false);

            // Items are returned to the pool first, one is taken per troop, and the rest are
            // hidden afterwards. For example, 5 items shown before and 3 troops now leave 2
            // hidden.
            _troopsPoolFactory.PutInstancesToPool();
            foreach (TroopModel troopModel in model.MapCampaignModel.Troops)
            {
                TroopItem troopItem = _troopsPoolFactory.Get<TroopItem>();
                // The handler is added on every refresh to a reused pooled item; the event keeps one
                // copy of a handler.
                troopItem.ON_INFO_CLICK += _onTroopInfoClickListener.Invoke;
                troopItem.Model = troopModel;
            }
            _troopsPoolFactory.HideUnusedInstances();

            // Each cast gives null for the other type, so at most one overload does any work.
            TryToSetData(model as GarrisonWindowDetailsModel);
            TryToSetData(model as MarchWindowDetailsModel);
        }

        private void TryToSetData(MarchWindowDetailsModel model)
        {
            if (model == null)
            {
                return;
            }

            _marchItem.IsShowDetailsButton = false;
            // The resources pool and its name group show only when the march carries resources;
            // with a count of 0 both stay hidden.
            _resourcesPoolFactory.gameObject.SetActive(model.March.Resources.Count > 0);

            _resourcesPoolFactory.PutInstancesToPool();
            foreach (TroopModel troopModel in model.March.Resources)
            {
                TroopItem troopItem = _resourcesPoolFactory.Get<TroopItem>();
                troopItem.ON_INFO_CLICK += _onResourceInfoClickListener.Invoke;
                troopItem.Model = troopModel;
            }
            _txtResourcesName.transform.parent.parent.gameObject.SetActive(model.March.Resources.Count > 0);
            _marchItem.Model = model.March;
            _resourcesPoolFactory.HideUnusedInstances();

            // A Resources march hides the troop list, total-troops group, no-hero panel and hero
            // title after OnModelChanged showed them, while _hasHeroPanel keeps the value set from
            // HasHero.
            if (model.March.Type == MarchType.Resources)
            {
                _troopsPoolFactory.gameObject.SetActive(false);

                _txtTotalTroops.transform.parent.parent.gameObject.SetActive(false);
                _noHeroPanel.SetActive(false);
                _goHeroTitle.SetActive(false);
            }
            
            _imgMarchAttackerAvatar.SetSprite(model.March.Avatar); 
            _btnMarchCoordinates.text = model.March.Coordinates;
            // The icon button stays visible with its Button component disabled, while the separate
            // info button is hidden entirely.
            _btnMarchAttackerIconInfo.enabled = model.IsShowInfoButton;
            _btnMarchAttackerInfo.gameObject.SetActive(model.IsShowInfoButton);
        }

        private void TryToSetData(GarrisonWindowDetailsModel model)
        {
            if (model == null)
            {
                return;
            }
            
            _resourcesPoolFactory.gameObject.SetActive(false);

            // For a garrison the resources list is always hidden, and the garrison item shows
            // coordinates but no details button.
            _garrisonItem.IsShowDetailsButton = false;
            _garrisonItem.IsShowCoordinates = true;
            _garrisonItem.Model = model.Garrison;
        }

        private void OnMarchAttackerInfoClick()
        {
            // Reads the view's current Model at click time, so the march sent is the one most
            // recently assigned.
            _onMarchInfoClickListener.SafeInvoke(Model.MapCampaignModel as MarchModel);
        }

        private void OnBtnMarchCoordinatesClick()
        {
            // Takes coordinates from the base model's Info, so no march cast is needed.
            _onCoordinatesClickListener.SafeInvoke(this.Model.MapCampaignModel.Info.Coordinates);
        }
    }
}
