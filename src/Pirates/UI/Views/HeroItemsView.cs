/*
 * Hero equipment panel. It binds HeroSlotEntity data to the serialized HeroItemView slots by slot
 * id and draws HP, energy and experience as labels with circular fill bars. It also shows the
 * level, name, hero image and a hero bonus box with a timer. Slot clicks, slot info clicks, bonus
 * clicks, rename clicks and OpenItemsWindowByType calls are re-raised through the public events,
 * so listeners subscribe to this panel rather than to each slot. The bonus and rename buttons are
 * hooked only while the panel is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Pirates.Utilities;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class HeroItemsView : HeroBaseView, IDisposable
    {
        /// <summary>
        /// Upper bound for every progress fill: a full bar sets fillAmount to 0.965, not 1.
        /// </summary>
        private const float _maxCircleProgressFillValue = 0.965f;
        
        [SerializeField]
        protected UnityEngine.UI.ImageOverride _heroImage;
        /// <summary>
        /// Slot views are matched by HeroItemView.Id, which must equal HeroSlotEntity.SlotId.
        /// </summary>
        [SerializeField]
        private HeroItemView[] _heroItems;
        [SerializeField]
        private UnityEngine.UI.ToggleGroup _heroItemSetToggleGroup;
        [SerializeField]
        private UnityEngine.UI.Toggle[] _heroItemSetToggles;
        [SerializeField]
        private int _defaultIndex;
        [SerializeField]
        private UnityEngine.UI.Text _experienceLabel;
        [SerializeField]
        private UnityEngine.UI.Image _experienceProgress;
        [SerializeField]
        private UnityEngine.UI.Text _maxExperienceLabel;
        [SerializeField]
        private UnityEngine.UI.Text _energyLabel;
        [SerializeField]
        private UnityEngine.UI.Image _energyProgress;
        [SerializeField]
        private UnityEngine.UI.Text _maxEnergyLabel;
        [SerializeField]
        private UnityEngine.UI.Text _hpLabel;
        [SerializeField]
        private UnityEngine.UI.Image _hpProgress;
        [SerializeField]
        private UnityEngine.UI.Text _maxHpLabel;

        [SerializeField]
        private GameObject _heroBonusContainer;
        [SerializeField]
        private UnityEngine.UI.Button _heroBonusButton;
        [SerializeField]
        private UnityEngine.UI.Text _heroBonusTimer;
        [SerializeField]
        private UnityEngine.UI.Image _heroBonusIcon;

        [SerializeField]
        private UnityEngine.UI.Text _levelLabel;
        [SerializeField]
        private UnityEngine.UI.Text _nameLabel;

        [SerializeField]
        private UnityEngine.UI.Button _changeNameButton;

		private int _itemSetIndex;

		private readonly OneListener<int> _itemsTypeClick = new OneListener<int>();

		private readonly OneListener<HeroSlotEntity> _onItemClick = new OneListener<HeroSlotEntity>();
		private readonly OneListener<HeroSlotEntity> _onItemInfoClick = new OneListener<HeroSlotEntity>();
		private readonly OneListener _onBonusClick = new OneListener();
		private readonly OneListener _onChangeNameClick = new OneListener();

		public event Action<int> ItemsTypeClick
		{
			add { _itemsTypeClick.Add(value); }
			remove { _itemsTypeClick.Remove(value); }
		}

		public event Action<HeroSlotEntity> ItemClick
		{
			add { _onItemClick.Add(value); }
			remove { _onItemClick.Remove(value); }
		}

		public event Action<HeroSlotEntity> ItemInfoClick
		{
			add { _onItemInfoClick.Add(value); }
			remove { _onItemInfoClick.Remove(value); }
		}

		public event Action BonusClick
		{
			add { _onBonusClick.Add(value); }
			remove { _onBonusClick.Remove(value); }
		}

        public event Action ChangeNameClick
        {
            add { _onChangeNameClick.Add(value); }
            remove { _onChangeNameClick.Remove(value); }
        }

        /// <summary>
        /// Slot views by slot id, filled as UpdateSlotItems binds them; an id seen again overwrites
        /// its entry.
        /// </summary>
        private Dictionary<int, HeroItemView> _collection = new Dictionary<int, HeroItemView>();
        
		public int DefaultIndex
		{
			get { return _defaultIndex; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (_heroBonusButton != null)
			{
				_heroBonusButton.onClick.AddListener(OnHeroBonusClickHandler);
			}
			if (_changeNameButton != null)
			{
				_changeNameButton.onClick.AddListener(OnChangeNameClickHandler);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_heroBonusButton != null)
			{
				_heroBonusButton.onClick.RemoveListener(OnHeroBonusClickHandler);
			}
			if (_changeNameButton != null)
			{
				_changeNameButton.onClick.RemoveListener(OnChangeNameClickHandler);
			}
		}

		public void UpdateSlotItems(HeroSlotEntity[] data)
		{   
			// A copy of the serialized slots, searched for each entity.
			var cachedItems = new List<HeroItemView>(_heroItems);

			foreach (var entity in data)
			{   
				// Picks the first slot view whose Id equals the entity's SlotId.
				var concreteItem = cachedItems.FirstOrDefault(temp => temp.Id.Equals(entity.SlotId));

				concreteItem.SetData(entity);
				// Subscribes this panel's forwarders on every call, so a slot click reaches
				// ItemClick or ItemInfoClick.
				concreteItem.OnButtonClick += OnButtonClickHandler;
				concreteItem.OnInfoButtonClick += OnInfoButtonClickHandler;

				_collection[entity.SlotId] = concreteItem;
			}
		}

		public void UpdateHP(int value, int maxLevel)
		{
			if (_hpLabel != null)
			{
				_hpLabel.text = GetFormatedValue(value);
                // The bar is updated only when the value label is assigned, because this check is
                // nested under the label check.
                if (_hpProgress)
                {
                    // Fill is value over max, scaled by the cap; for example, 50 of 100 HP gives
                    // 0.5 * 0.965 = 0.4825.
                    _hpProgress.fillAmount = (float)value / maxLevel * _maxCircleProgressFillValue;
                }
			}
			if (_maxHpLabel != null)
			{
				_maxHpLabel.text = GetFormatedValue(maxLevel);
			}
		}

		public void UpdateEnergy(int value, int maxLevel)
		{
			if (_energyLabel != null)
			{
				_energyLabel.text = GetFormatedValue(value);
                if (_energyProgress)
                {
                    // Uses the same scaling as HP, so 30 of 120 energy gives 0.25 * 0.965 =
                    // 0.24125.
                    _energyProgress.fillAmount = (float)value / maxLevel * _maxCircleProgressFillValue;
                }
			}
			if (_maxEnergyLabel != null)
			{
				_maxEnergyLabel.text = GetFormatedValue(maxLevel);
			}
		}

		public void UpdateExperience(long value, long maxLevel, long maxPreviousLevel)
		{
			if (_experienceLabel != null)
			{
				_experienceLabel.text = GetFormatedValue(value);
                if (_experienceProgress)
                {
                    // Fill measures progress inside the current level, from the previous level's
                    // threshold to this one's; for example, 150 XP between 100 and 200 gives 0.5 *
                    // 0.965 = 0.4825.
                    _experienceProgress.fillAmount = ((float)(value - maxPreviousLevel)) / (maxLevel - maxPreviousLevel) * _maxCircleProgressFillValue;
                }
			}
			if (_maxExperienceLabel != null)
			{
				// The label shows the next threshold, maxLevel, not the span between thresholds.
				_maxExperienceLabel.text = GetFormatedValue(maxLevel);
			}
		}

		public string HeroLevel
		{
			get { return _levelLabel != null ? _levelLabel.text : string.Empty;}
			set { if (_levelLabel != null) _levelLabel.text = value; }
		}

		public string HeroName
		{
			get { return _nameLabel != null ? _nameLabel.text : string.Empty;}
			set { if (_nameLabel != null) _nameLabel.text = value; }
		}

		public bool HeroBonusEnable
		{
			get { return _heroBonusContainer != null ? _heroBonusContainer.activeSelf : false; }
			set { if (_heroBonusContainer != null) _heroBonusContainer.SetActive(value); }
		}

		public string BonusHeroTimer
		{
			set { if (_heroBonusTimer != null) _heroBonusTimer.text = value; }
		}

		public AsyncSprite Image
		{
			set
			{
				if (_heroImage != null)
				{
					AsyncImageUtils.SetSprite(_heroImage, value);
				}
			}
		}

		public AsyncSprite HeroBonusIcon
		{
			set
			{
				if (_heroBonusIcon != null)
				{
					AsyncImageUtils.SetSprite(_heroBonusIcon, value);
				}
			}
		}

		/// <summary>
		/// Raises ItemsTypeClick directly with the given slot type, without any button click.
		/// </summary>
		public void OpenItemsWindowByType(int type)
		{
			_itemsTypeClick.Invoke(type);
		}

		public void Dispose()
		{
		}

		private string GetFormatedValue(long val)
		{
			// Every numeric label goes through PriceFormat.FormatWhite, and int values widen to
			// long.
			return PriceFormat.FormatWhite(val);
		}

		private void OnButtonClickHandler(HeroSlotEntity item)
		{
			_onItemClick.Invoke(item);
		}

		private void OnInfoButtonClickHandler(HeroSlotEntity item)
		{
			_onItemInfoClick.Invoke(item);
		}

		private void OnHeroBonusClickHandler()
		{
			_onBonusClick.Invoke();
		}

		private void OnChangeNameClickHandler()
		{
			_onChangeNameClick.Invoke();
		}
	}
}
