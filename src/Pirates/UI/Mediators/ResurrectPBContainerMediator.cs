/*
 * Manages a panel of per-unit rows for wounded units, one child mediator per (unit id, level)
 * pair, keyed by Int2HashCode. The owner first calls Mediate with the view and supplies
 * capacities, the wounded manager and the remove-button flag. It then fills rows with
 * SetWoundedUnits and SetTreatUnits and calls Validate to push capacities and the lock state to
 * every row. Rows are never taken out of the dictionary. Hiding only unsubscribes and hides them,
 * and AddUnitItem shows them again. Row slider changes and wounded-removal requests are re-raised
 * through this class's own events.
 */
namespace Pirates.UI.Mediators
{
    using Common.Data;
    using Injection;
    using System;
    using System.Collections.Generic;
    using Pirates;
    using Pirates.Managers;
    using Pirates.Records;
    using Pirates.UI;
    using Pirates.UI.Views;
    using Pirates.Utilities;

    public class ResurrectPBContainerMediator
    {
        [Inject]
        private UnitRecordMap _unitRecord;
        [Inject]
        private IInjector _injector;
        [Inject]
        private LocalizationManager _localizationManager;
        /// <summary>
        /// Keyed by Int2HashCode.GetHashCode(id, level); entries stay for the life of this object,
        /// including while their row is hidden.
        /// </summary>
        private Dictionary<int, ResurrectPBMediator> _mediatorCollection;
        private int _maxTreatCapacity;
        private int _currentTreatCapacity;
        private bool _lock;
        private bool _hideRemoveButtonInPB;
        private Locations.Managers.LocationWoundedUnitManager _woundedManager;
        private readonly OneListener<CreateUnitItemData> _onUnitChange = new OneListener<CreateUnitItemData>();
        private readonly OneListener<int, int> _onRemoveWounded = new OneListener<int, int>();
        private ResurrectPBContainerView _view;
        /// <summary>
        /// Holds -1 when no row is pending.
        /// </summary>
        private int _needRemoveItemHash = -1;

        public ResurrectPBContainerMediator()
        {
           _mediatorCollection = new Dictionary<int, ResurrectPBMediator>();
        }

        public event Action<CreateUnitItemData> UNIT_CHANGE
        {
            add
            {
                this._onUnitChange.Add(value);
            }
            remove
            {
                this._onUnitChange.Remove(value);
            }
        }

        public event Action<int, int> REMOVE_WOUNDED
        {
            add
            {
                this._onRemoveWounded.Add(value);
            }
            remove
            {
                this._onRemoveWounded.Remove(value);
            }
        }

        /// <summary>
        /// Must run before any method that adds rows or toggles visibility, since those reach the
        /// view through _view.
        /// </summary>
        public void Mediate(ResurrectPBContainerView view)
        {
            this._view = view;
            this._view.Initialize();
        }

        /// <summary>
        /// Only drops the view reference; existing child mediators and their subscriptions are left
        /// as they are.
        /// </summary>
        public void Unmediate()
        {
            this._view = null;
        }

        public void SetMaxTreatCapacity(int maxLenth)
        {
            this._maxTreatCapacity = maxLenth;
        }

        public void SetCurrentTreatCapacity(int housingSpace)
        {
            this._currentTreatCapacity = housingSpace;
        }

        /// <summary>
        /// Only read when a row is first created in AddUnitItem, so changing it later does not
        /// affect existing rows.
        /// </summary>
        public void HideRemoveButtonInPB(bool value)
        {
            this._hideRemoveButtonInPB = value;
        }

        public void SetWoundedManager(Locations.Managers.LocationWoundedUnitManager unitPool)
        {
            this._woundedManager = unitPool;
        }

        /// <summary>
        /// List.Sort reorders the caller's list in place, by the order ComparerByTrainPosition
        /// defines from unit records. Each unit's count becomes that row's maximum.
        /// </summary>
        public void SetWoundedUnits(List<ItemLevelCount> units)
        {
            units.Sort(new ComparerByTrainPosition(this._unitRecord));
            foreach (ItemLevelCount unit in units)
            {
                ResurrectPBMediator mediator = this.AddUnitItem(unit.id, unit.level);
                mediator.SetMaxUnitCount(unit.count);
                mediator.ValidateGrayscaleButton();
            }
        }

        /// <summary>
        /// Only sets the selected count on rows that already exist; pairs without a row are
        /// ignored.
        /// </summary>
        public void SetTreatUnits(ItemLevelCount[] treatGroup)
        {
            foreach (ItemLevelCount count in treatGroup)
            {
                int hashCode = Int2HashCode.GetHashCode(count.id, count.level);
                ResurrectPBMediator mediator;
                if (this._mediatorCollection.TryGetValue(hashCode, out mediator))
                {
                    mediator.SetCurrentUnitCount(count.count);
                }
            }
        }

        /// <summary>
        /// A new row is injected, bound to a fresh child view, initialized and stored;
        /// REMOVE_WOUNDED is wired only at this point. An existing row, typically hidden, is shown
        /// again, and CHANGE is re-subscribed because HideItem and Clear remove that subscription.
        /// </summary>
        private ResurrectPBMediator AddUnitItem(int id, int level)
        {
            int hashCode = Int2HashCode.GetHashCode(id, level);
            ResurrectPBMediator mediator;
            if (!this._mediatorCollection.TryGetValue(hashCode, out mediator))
            {
                mediator = new ResurrectPBMediator();
                this._injector.Inject(mediator);
                mediator.Mediate(this._view.AddView());
                mediator.Initialize(id, level);
                mediator.HideRemoveButton = this._hideRemoveButtonInPB;
                mediator.CHANGE += new Action<CreateUnitItemData>(this.OnSliderChange);
                mediator.REMOVE_WOUNDED += new Action<int, int>(this._onRemoveWounded.Invoke);
                mediator.Show();
                this._mediatorCollection.Add(hashCode, mediator);
            }
            else
            {
                mediator.Show();
                mediator.CHANGE += new Action<CreateUnitItemData>(this.OnSliderChange);
            }
            return mediator;
        }

        /// <summary>
        /// Re-raises every row change to this class's UNIT_CHANGE listeners before tracking zero
        /// counts.
        /// </summary>
        private void OnSliderChange(CreateUnitItemData item)
        {
            this._onUnitChange.Invoke(item);
            int hashCode = Int2HashCode.GetHashCode(item.id, item.level);
            ResurrectPBMediator itemMediator;

            if(this._mediatorCollection.TryGetValue(hashCode, out itemMediator))
            {
                if(item.count == 0)
                {
                    this._needRemoveItemHash = hashCode; 
                }
                else if(this._needRemoveItemHash == hashCode && item.count > 0)
                {
                    this._needRemoveItemHash = -1;
                }
            }
        }

        /// <summary>
        /// Handles a unit leaving the queue. A hidden row is revived with maximum = returned count
        /// + wounded count from the manager; for example, 3 returned and 5 still wounded gives 8.
        /// With no row, one is created unless the id is 0. SetWoundedManager must have been called
        /// before this runs.
        /// </summary>
        public void ValidateUnitFromQueue(ItemLevelCount item)
        {
            int hashCode = Int2HashCode.GetHashCode(item.id, item.level);
            ResurrectPBMediator mediator = this._mediatorCollection.GetValue(hashCode);
            if (mediator != null)
            {
                if (mediator.IsHide)
                {
                    ResurrectPBMediator itemMediator = this.AddUnitItem(item.id, item.level);
                    itemMediator.SetMaxUnitCount(item.count + this._woundedManager.GetUnitCountByIdLevel(item.id, item.level));
                }
                mediator.OnUnitRemoveFromQueue(item);
            }
            else if (item.id != 0)
            {
                ResurrectPBMediator itemMediator = this.AddUnitItem(item.id, item.level);
                itemMediator.SetMaxUnitCount(item.count + this._woundedManager.GetUnitCountByIdLevel(item.id, item.level));
                itemMediator.OnUnitRemoveFromQueue(item);
            }
        }

        /// <summary>
        /// Keeps the entry in the dictionary so AddUnitItem can revive the row later.
        /// </summary>
        private void HideItem(int hashCode)
        {
            ResurrectPBMediator mediator;
            if (this._mediatorCollection.TryGetValue(hashCode, out mediator))
            {
                mediator.CHANGE -= new Action<CreateUnitItemData>(this.OnSliderChange);
                mediator.Clear();
                mediator.Hide();
            }
        }

        /// <summary>
        /// Both branches push the same capacities and revalidate every row, but in a different
        /// order around the lock. When locking, rows are validated first and locked afterwards.
        /// When unlocking, rows are unlocked first and then validated. LockInterface runs only on a
        /// state change, and _lock starts false, so an initial Validate(false) does not touch the
        /// rows' lock.
        /// </summary>
        public void Validate(bool produce)
        {
            if (produce)
            {
                foreach (ResurrectPBMediator mediator in this._mediatorCollection.Values)
                {
                    mediator.SetTreatMaxCapacity(this._maxTreatCapacity);
                    mediator.SetCurrentTreatCapacity(this._currentTreatCapacity);
                    mediator.Validate();
                }
                if (this._lock != produce)
                {
                    this._lock = produce;
                    this.LockInterface(this._lock);
                }
            }
            else
            {
                if (this._lock != produce)
                {
                    this._lock = produce;
                    this.LockInterface(this._lock);
                }
                foreach (ResurrectPBMediator mediator in this._mediatorCollection.Values)
                {
                    mediator.SetTreatMaxCapacity(this._maxTreatCapacity);
                    mediator.SetCurrentTreatCapacity(this._currentTreatCapacity);
                    mediator.Validate();
                }
            }
        }

        /// <summary>
        /// Lowers the row's maximum by the removed count and clamps the current count to it. For
        /// example, max 5 and current 4 with 3 removed gives max 2 and current 2. Removing 5 gives
        /// max 0, which hides the row.
        /// </summary>
        public void RemoveUnit(ItemLevelCount removeUnit)
        {
            int hashCode = Int2HashCode.GetHashCode(removeUnit.id, removeUnit.level);
            ResurrectPBMediator mediator;
            if (this._mediatorCollection.TryGetValue(hashCode, out mediator))
            {
                int tempMaxValue = mediator.MaxUnitCount - removeUnit.count;
                mediator.SetMaxUnitCount(tempMaxValue);
                if(tempMaxValue < mediator.CurrentUnitCount)
                {
                    mediator.SetCurrentUnitCount(tempMaxValue);
                }

                if (mediator.MaxUnitCount <= 0)
                {
                    this.HideItem(hashCode);
                }
            }
        }

        /// <summary>
        /// Requires Mediate to have set _view.
        /// </summary>
        public void Visible(bool value)
        {
            this._view.gameObject.SetActive(value);
        }

        private void LockInterface(bool value)
        {
            foreach (ResurrectPBMediator mediator in this._mediatorCollection.Values)
            {
                mediator.LockItem(value);
            }
        }

        /// <summary>
        /// Zeroes the selected count on every row, hidden ones included, but keeps their maximums.
        /// </summary>
        public void ClearPBPositions()
        {
            foreach (ResurrectPBMediator mediator in this._mediatorCollection.Values)
            {
                mediator.SetCurrentUnitCount(0);
            }
        }

        /// <summary>
        /// Hides every row and drops its CHANGE subscription; rows stay in the dictionary so later
        /// AddUnitItem calls reuse them.
        /// </summary>
        public void Clear()
        {
            foreach (ResurrectPBMediator mediator in this._mediatorCollection.Values)
            {
                mediator.CHANGE -= new Action<CreateUnitItemData>(this.OnSliderChange);
                mediator.Clear();
                mediator.Hide();
            }
        }
    }
}
