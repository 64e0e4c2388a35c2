/*
 * Drives the march-creation window: MarchCreateWindowData carries the march type and fight mode,
 * and the mediator connects the view's input events to the shared UserMarchFactory and pushes the
 * factory's state back to the view. Mediate wires the view events. ShowStart fills fixed texts,
 * then waits until the factory is ready before it subscribes to the factory's events and does a
 * full refresh. HideStart drops those subscriptions and any pending region request. Sending checks
 * units, base battle and shield, makes sure the target cell's region is loaded, then lets
 * ApplySend pick a server request by march type and cell type, end the factory and close the
 * window.
 */
using Injection;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
	/// <summary>
	/// Immutable window argument: Type selects which server request ApplySend makes, and Mode is
	/// passed only to the fight-march request.
	/// </summary>
	public class MarchCreateWindowData : WindowData
	{
		private readonly MarchCreateType _type;
        private readonly MapFightMode _mode;

        public MarchCreateWindowData(MarchCreateType type, MapFightMode mode)
		{
			_type = type;
            _mode = mode;
        }

		public MarchCreateType Type
		{
			get { return _type; }
		}

        public MapFightMode Mode
        {
            get { return _mode; }
        }
	}

	public class MarchCreateWindowMediator : BaseWindowMediator<MarchCreateWindowView>
	{
		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private ISpriteManager _spriteManager;

        [Inject]
        private MapHeroManager _mapHeroManager;

        [Inject]
        private MapUserMarchFactoryManager _marchFactory;

        [Inject]
        private UnitRecordMap _unitRecordMap;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private MapServerRequest _serverRequest;

        [Inject]
        private MapUserManager _mapUserManager;

        [Inject]
        private MapGridManager _gridManager;

		[Inject]
		private INotificationManager _notificationManager;

		[Inject]
		private ShieldManager _shieldManager;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		private MapGrid.MapGridRegionRequest _mapGridRegionRequest;

		/// <summary>
		/// Uses an as cast, so it returns null when the window was opened with data of another
		/// type.
		/// </summary>
		public MarchCreateWindowData Data
		{
			get { return base.Data as MarchCreateWindowData; }
		}

        /// <summary>
        /// Read again on each access, so every handler works on whatever factory the march factory
        /// manager holds at that moment.
        /// </summary>
        private UserMarchFactory Factory
        {
            get { return _marchFactory.Factory; }
        }

		/// <summary>
		/// Subscribes to the view's input events for the mediator's lifetime; UnMediate removes the
		/// same six handlers. The fill and send button components are also passed to LinkUIKey
		/// under their own keys.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);

			Target.HERO_TOGGLE += TargetOnHeroToggle;
			Target.SEND += TargetOnSend;
            Target.AUTO += TargetOnAuto;
            Target.ADD += TargetOnAdd;
            Target.REMOVE += TargetOnRemove;
            Target.EDIT += TargetOnEdit;

			LinkUIKey(UILinkKey.MarchCreateWindowView_FillAllCellButtonComponent, Target.FillAllCellButtonComponent);
			LinkUIKey(UILinkKey.MarchCreateWindowView_SendButtonComponent, Target.SendButtonComponent);
		}

		public override void UnMediate()
		{
			base.UnMediate();

			Target.HERO_TOGGLE -= TargetOnHeroToggle;
			Target.SEND -= TargetOnSend;
            Target.AUTO -= TargetOnAuto;
            Target.ADD -= TargetOnAdd;
            Target.REMOVE -= TargetOnRemove;
            Target.EDIT -= TargetOnEdit;
		}

		/// <summary>
		/// Fills texts that do not depend on the factory, then listens to hero availability. If the
		/// factory is not ready yet, the first refresh waits for its READY event, so no factory
		/// handler runs before then.
		/// </summary>
		public override void ShowStart()
		{
			base.ShowStart();

			Target.TitleLabel = _localizationManager.Get(UIText.MARCH_CREATION);
            Target.HeroName = _heroManager.Name;
            Target.HeroNotAvailableTitle = _localizationManager.Get(UIText.HERO_NOT_AVAILABLE);
            Target.HeroDescription = _localizationManager.Get(UIText.ADD_HERO_HINT);
            Target.HeroIcon = _spriteManager.GetSprite(_heroManager.Icon_Square);
            Target.HeroToggleLabel = _localizationManager.Get(UIText.ADD_HERO);
            Target.UnitsTitle = _localizationManager.Get(UIText.MARCH_UNIT_OVERALL_QUANTITY);
            Target.DurationTitle = _localizationManager.Get(UIText.MARCH_UNIT_OVERALL_QUANTITY);
            Target.HeroAvailable = _mapHeroManager.HeroAvailable;
            Target.CapacityTitle = _localizationManager.Get(UIText.MARCH_RESOURCE_CAPACITY);
            Target.FillAllCellsButton = _localizationManager.Get(UIText.FILL_ALL_CELLS);
            Target.SendButton = _localizationManager.Get(UIText.Send);
		    Target.NoUnitsTitle = _localizationManager.Get(UIText.NO_UNITS);

			_mapHeroManager.CHANGE += MapHeroManagerOnChange;

			if (_marchFactory.Ready)
				MarchFactoryOnReady();
			else
				_marchFactory.READY += MarchFactoryOnReady;
		}

        /// <summary>
        /// Slider edit: the value goes through EditSlot, and the count shown is then read back from
        /// the factory, so the row displays the count the factory kept rather than the raw drag
        /// value.
        /// </summary>
        private void TargetOnEdit(int index, int value)
        {
            Factory.EditSlot(index, value);
            Target.UpdateSlotCount(index, Factory.Get(index).count, Factory.GetTotalUnitCountBySlot(index));
        }

        /// <summary>
        /// Bound to the view's REMOVE event: subtracts value from the slot count, clamped at zero.
        /// With count 0 and value 1, the slot stays at 0.
        /// </summary>
        private void TargetOnRemove(int index, int value)
        {
            MarchSlot slot = Factory.Get(index);
            // This handler does not refresh the row itself; FactoryOnSlotCountChanged below is the
            // handler that redraws a row from factory state.
            Factory.EditSlot(index, System.Math.Max(0, slot.count - value));
        }

        /// <summary>
        /// Bound to ADD: adds value to the slot count. EditSlot caps it by the free units and the
        /// free capacity.
        /// </summary>
        private void TargetOnAdd(int index, int value)
        {
            MarchSlot slot = Factory.Get(index);
            Factory.EditSlot(index, slot.count + value);
        }

		/// <summary>
		/// Subscribe(this) is keyed on this mediator, which lets HideStart drop all six handlers
		/// with a single Unsubscribe(this). The closing FactoryOnChange call draws hero, slots and
		/// summary for the first time.
		/// </summary>
		private void MarchFactoryOnReady()
		{
			_marchFactory.Subscribe(this).SELFT_BASE_IN_BATTLE += FactorySelfBaseInBattle;
            _marchFactory.Subscribe(this).CHANGE += FactoryOnChange;
            _marchFactory.Subscribe(this).SLOT_ADD += FactoryOnSlotAdd;
            _marchFactory.Subscribe(this).SLOT_COUNT_CHANGED += FactoryOnSlotCountChanged;
            _marchFactory.Subscribe(this).SLOT_REMOVE += FactoryOnSlotRemove;
            _marchFactory.Subscribe(this).HERO_CHANGED += FactoryHeroChanged;
			FactoryOnChange();
		}

		/// <summary>
		/// A battle at the base changes whether Send may be active, so only the summary is
		/// refreshed.
		/// </summary>
		private void FactorySelfBaseInBattle()
		{
			UpdateInfo();
		}

        private void FactoryHeroChanged()
        {
            Target.HeroAvailable = Factory.HeroAvailable;
            Target.HeroSelected = Factory.Hero;
        }

        /// <summary>
        /// The view finds the row by slot index, not by list position; totals are refreshed
        /// afterwards.
        /// </summary>
        private void FactoryOnSlotRemove(int slotIndex)
        {
            Target.RemoveSlot(slotIndex);
            UpdateInfo();
        }

        private void FactoryOnSlotCountChanged(int slotIndex)
        {
            Target.UpdateSlotCount(slotIndex, Factory.Get(slotIndex).count, Factory.GetTotalUnitCountBySlot(slotIndex));
            UpdateInfo();
        }

        private void TargetOnInfoSquad(int slotIndex)
        {
            MarchSlot slot = Factory.Get(slotIndex);
        }

        /// <summary>
        /// Builds one row entity from the new slot, appends it to the list, then refreshes the
        /// summary.
        /// </summary>
        private void FactoryOnSlotAdd(int slotIndex)
        {
            Target.AddSlot(GetSlot(Factory.Get(slotIndex)));

            UpdateInfo();
        }

        /// <summary>
        /// Recomputes everything that depends on the whole march: carried resources, travel time,
        /// the used/total capacity text and the button states. For example, Capacity 120 and
        /// TotalCapacity 300 give "120/300". Send is shown active only when the factory can send
        /// and the player's base is not in battle.
        /// </summary>
        private void UpdateInfo()
        {
			UpdateCapacity();
			UpdateDuration();

			int capacityUI = Factory.Capacity;
			int total = Factory.TotalCapacity;

			Target.UnitsCount = capacityUI + "/" + total;

			Target.ButtonFillActive(Factory.HasTotalUnits);
			Target.ButtonSendActive(Factory.CanSendMarch && !Factory.UserBaseInBattle);

			UpdateFillAllButtonLabel();
        }

        private void UpdateCapacity()
        {
            Target.Capacity = PriceFormat.Format(Factory.Carrying);
        }

		/// <summary>
		/// With no slots the title shows a hint instead of a time; otherwise the localized label is
		/// followed by ": " and Factory.Time formatted by TimeFormat.
		/// </summary>
		private void UpdateDuration()
		{
			if (Factory.SlotCount == 0)
				Target.DurationTitle = _localizationManager.Get(UIText.MAP_MONSTER_MACHE_TIME_HINT);
			else
                Target.DurationTitle = _localizationManager.Get(UIText.MAP_MONSTER_MACHE_TIME) + ": " + _timeFormat.BuildFormat(Factory.Time);
		}

        /// <summary>
        /// Maps a factory slot to row data. Name and icon come from the unit record's info for the
        /// slot's level. The slider limit (unitTotalCount) and the max label (maxValue) both use
        /// the player's total units of that id and level, so the two always agree.
        /// </summary>
        private MarchSlotEntity GetSlot(MarchSlot slot)
        {
            return new MarchSlotEntity()
            {
                slotIndex = slot.index,
                unitCount = slot.count,
                unitId = slot.id,
                unitLevel = slot.level,
                unitName = _localizationManager.Get(_unitRecordMap.GetById(slot.id).GetLevelInfo(slot.level).name),
                unitIcon = _spriteManager.GetSprite(_unitRecordMap.GetById(slot.id).GetLevelInfo(slot.level).prefabInfo),
                unitTotalCount = Factory.GetTotalUnitCount(slot.id, slot.level),
                maxValue = Factory.GetTotalUnitCount(slot.id, slot.level).ToString(),
                maxTitle = _localizationManager.Get("max")
            };
        }

        /// <summary>
        /// The array is sized from SlotCount and filled in the order Slots enumerates, so the two
        /// must describe the same slots.
        /// </summary>
        private MarchSlotEntity[] GetSlots()
        {
            var entities = new MarchSlotEntity[Factory.SlotCount];

            int i = 0;

            foreach (MarchSlot slot in Factory.Slots)
            {
                entities[i] = GetSlot(slot);
                i++;
            }

            return entities;
        }

		/// <summary>
		/// Full refresh: the hero section, the no-units placeholder, and a rebuild of every row
		/// through UpdateSlots, which pools the existing rows first. Runs on first readiness and on
		/// each factory CHANGE.
		/// </summary>
		private void FactoryOnChange()
        {
            Target.HeroAvailable = Factory.HeroAvailable;
            Target.HeroSelected = Factory.Hero;
			Target.NoUnits(Factory.HasTotalUnits);
            Target.HeroToggleLabel = GetHeroToggleLabel(Factory.Hero);
            Target.UpdateSlots(GetSlots());
            UpdateInfo();
        }

        /// <summary>
        /// Detaches from a pending region request so a later completion cannot send a march from a
        /// hidden window, then releases the factory and hero-manager subscriptions.
        /// </summary>
        public override void HideStart()
		{
			base.HideStart();

		    if (_mapGridRegionRequest != null)
		    {
		        _mapGridRegionRequest.COMPLETED -= MapGridRegionRequestOnCompleted;
		        _mapGridRegionRequest = null;
            }

			_marchFactory.Unsubscribe(this);
			_mapHeroManager.CHANGE -= MapHeroManagerOnChange;
		}

		/// <summary>
		/// Follows the hero manager's availability while the window is shown; FactoryHeroChanged
		/// sets the same view field from the factory's value.
		/// </summary>
		private void MapHeroManagerOnChange()
		{
			Target.HeroAvailable = _mapHeroManager.HeroAvailable;
		}

        /// <summary>
        /// When nothing more can be added (no free units or no free capacity), the label switches
        /// to the FILL_ALL_CELLS_1 text. This matches TargetOnAuto, which empties the march in that
        /// same case.
        /// </summary>
        private void UpdateFillAllButtonLabel()
        {
            if (Factory.AvailableUnitsCount == 0 || Factory.AvailableCapacity == 0)
                Target.FillAllCellsButton = _localizationManager.Get(UIText.FILL_ALL_CELLS_1);
            else
                Target.FillAllCellsButton = _localizationManager.Get(UIText.FILL_ALL_CELLS);
        }

        private void TargetOnEditSquad(int slotIndex)
        {
            this._windowManager.Open(WindowId.MARCH_TROOP_SELECTION, new MarchTroopSelectionWindowData(MarchTroopSelectionMode.Edit, Factory, slotIndex), this);
        }

        /// <summary>
        /// Bound to the view's fill button. If the player has units, it toggles the march: with no
        /// free units or no free capacity left it clears every slot, otherwise it fills them, then
        /// refreshes the summary. With no units it shows an error notification.
        /// </summary>
        internal void TargetOnAuto()
        {
            if (Factory.HasTotalUnits)
            {
                if (Factory.AvailableUnitsCount == 0 || Factory.AvailableCapacity == 0)
                    Factory.SetEmpty();
                else
                    Factory.SetFull();

                UpdateInfo();
            }
            else if (Factory.HasTotalUnits == false)
            {
                _notificationManager.NotifyError(UIText.ERR_FILL_ALL_CELLS_1);
            }
            else
            {
                _notificationManager.NotifyError(UIText.ERR_FILL_ALL_CELLS_2);
            }
        }

        /// <summary>
        /// Guards run in order: no units in the slots, base in battle, then an active shield on a
        /// fight march. In the shield case sending waits for a peace-treaty action whose callback
        /// clears the shield and sends. Otherwise the march goes out only when CanSendMarch is
        /// true, with no message when it is false.
        /// </summary>
        private void TargetOnSend()
		{
			if (Factory != null)
			{
				if (Factory.SlotUnitsCount <= 0)
				{
					_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MARCH_SEND));
					return;
				}

				if (Factory.UserBaseInBattle)
				{
					_notificationManager.NotifyError(_localizationManager.Get("err_battle_on_base"));
					return;
				}

				if (_shieldManager.ShieldTime > 0f && Factory.IsFightMarch)
				{
					_actionManager.AddAction(new ActionMapPeaceTreaty(ClearShieldAndApply, null));
					return;
				}

				if (Factory.CanSendMarch)
					ApplyAny();
			}
		}

		private void ClearShieldAndApply()
		{
			_shieldManager.ShieldTime = 0f;
			ApplyAny();
		}

		/// <summary>
		/// A pending region request blocks re-entry, so repeated taps while the region loads start
		/// only one send. If the target cell is not known locally, its region is requested and
		/// ApplySend runs on completion; otherwise ApplySend runs at once.
		/// </summary>
		private void ApplyAny()
		{
		    if (_mapGridRegionRequest != null) return;

		    var worldCell = _gridManager.Get(_mapUserManager.ServerId).Get(Factory.To);
            
            if (worldCell == null)
            {
                _mapGridRegionRequest = _gridManager.Get(_mapUserManager.ServerId).RequestRegion(Factory.To);
                _mapGridRegionRequest.COMPLETED += MapGridRegionRequestOnCompleted;
            }
            else
            {
                ApplySend();
            }
		}

        /// <summary>
        /// Clears the request before sending, which releases the re-entry guard in ApplyAny.
        /// </summary>
        private void MapGridRegionRequestOnCompleted(MapRegion mapRegion)
        {
            _mapGridRegionRequest.COMPLETED -= MapGridRegionRequestOnCompleted;
            _mapGridRegionRequest = null;

            ApplySend();
        }

	    /// <summary>
	    /// Resolves the target's object id and cell type on the player's server. Attack, AutoAttack
	    /// and Capture send a deposit march to deposits and a fight march with the window's mode to
	    /// users. Support sends reinforcement, Spy scouts users or deposits, and Storm sends
	    /// nothing. Other cell types get no request, yet the factory is still ended. An id of -1
	    /// only logs an error, and the window closes in every case.
	    /// </summary>
	    private void ApplySend()
	    {
            Common.Data.ItemLevelCount[] itemLevelCounts = Factory.ToArray();

            int objectId = _gridManager.GetObjectId(_mapUserManager.ServerId, Factory.To);
            MapCellType type = _gridManager.GetObjectType(_mapUserManager.ServerId, Factory.To);

            if (objectId != -1)
            {
                switch (Data.Type)
                {
                    case MarchCreateType.AutoAttack:
                    case MarchCreateType.Attack:
                    case MarchCreateType.Capture:
                        if (type == MapCellType.Deposit)
                            _serverRequest.mapAddDepositMarch(_mapUserManager.ServerId, objectId, itemLevelCounts, Factory.Hero, Factory.To);
                        else if (type == MapCellType.User)
                            _serverRequest.mapAddFightMarch(_mapUserManager.ServerId, objectId, Factory.To, itemLevelCounts, Factory.Hero, Data.Mode);
                        break;
                    case MarchCreateType.Support:
                        _serverRequest.mapAddReinforcementMarch(_mapUserManager.ServerId, objectId, itemLevelCounts, Factory.Hero, 0, Factory.To);
                        break;
                    case MarchCreateType.Spy:
                        switch (type)
                        {
                            case MapCellType.User:
                                _serverRequest.mapAddScoutingMarch(_mapUserManager.ServerId, objectId, ScoutingType.User, itemLevelCounts, Factory.Hero, Factory.To);
                                break;
                            case MapCellType.Deposit:
                                _serverRequest.mapAddScoutingMarch(_mapUserManager.ServerId, objectId, ScoutingType.Deposit, itemLevelCounts, Factory.Hero, Factory.To);
                                break;
                        }
                        break;
                    case MarchCreateType.Storm:
                        break;
                }

                _marchFactory.End();
            }
            else
                MVC.Log.Error(string.Format("objectId == -1, by:{0}", Factory.To));

            Close();
	    }

	    /// <summary>
	    /// Raised only for user clicks, because the HeroSelected setter suppresses the toggle's own
	    /// callback. The factory value is read back, so the toggle shows what the factory accepted.
	    /// </summary>
	    private void TargetOnHeroToggle(bool selected)
		{
            Factory.Hero = selected;

			Target.HeroSelected = Factory.Hero;
			Target.HeroToggleLabel = GetHeroToggleLabel(selected);

			UpdateInfo();
        }

		private string GetHeroToggleLabel(bool value)
		{
			return value ? _localizationManager.Get(UIText.ADD_HERO) : _localizationManager.Get(UIText.REMOVE_HERO);
		}
	}
}
