/*
 * Works out how much food the location's living units consume and tracks whether food production
 * is sufficient. For a location where IsSelf holds, every CHANGE from LocationTotalAliveUnits
 * recomputes the raw total as upkeep times count, summed over all entries. TotalFoodConsumption
 * and Statistics apply the unit consumption rate buff when read. The sufficiency flag is set from
 * outside and raises SUFFICIENT_FOOD_CHANGE only when it flips.
 */
using Common.Data;
using Injection;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System;
using System.Collections.Generic;

namespace Locations.Logics
{
  public class LocationUnitEatLogic : LocationLogic
  {
    private bool _sufficientFoodProduction;
    /// <summary>
    /// Unbuffed sum. It stays 0 when IsSelf is false, since no subscription is made then.
    /// </summary>
    private double _totalFoodConsumption = 0.0;
    private readonly OneListener<bool> _onSufficientFoodchange = new OneListener<bool>();

    public event Action<bool> SUFFICIENT_FOOD_CHANGE
    {
      add
      {
        this._onSufficientFoodchange.Add(value);
      }
      remove
      {
        this._onSufficientFoodchange.Remove(value);
      }
    }

    [Inject]
    private LocationTotalAliveUnits _locationTotalAliveUnits;

    [Inject]
    private global::Managers.ITimer _timer;

    [Inject]
    private ItemManager _itemManager;

    [Inject]
    private TimeManager _timeManager;

    [Inject]
    private LocationUpgradeLogic _upgradeLogic;

    [Inject]
    private LocationBuildingManager _buildingManager;

    [Inject]
    private LocationChangeBuildingTypeLogic _changeTypeLogic;

    [Inject]
    private UnitRecordMap _unitRecord;

    [Inject]
    private BuffManager _buffManager;

    public bool SufficientFoodProduction
    {
      get
      {
        return this._sufficientFoodProduction;
      }
    }

    protected override void Initialize()
    {
      base.Initialize();
      if (!this.Location.IsSelf)
        return;
      // Computes once right away so the total is valid before the first CHANGE.
      this.OnTotalAliveUnitsChange();
      this._locationTotalAliveUnits.CHANGE += new Action(this.OnTotalAliveUnitsChange);
    }

    public double TotalFoodConsumption
    {
      get
      {
        // The buff is applied on every read, so buff changes take effect without recomputing the
        // total.
        return _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Consumption, BuffType.Rate, false).Calculate(
            this._totalFoodConsumption);
      }
    }

    /// <summary>
    /// Built fresh on each read, one row per alive-units entry, with the buff fetched once. A unit
    /// with upkeep 0.5 and count 10 gives an upkeep of 5, and upkeepBuffed is the buff applied to
    /// 5.
    /// </summary>
    public LocationUnitEatLogic.Statistic[] Statistics
    {
      get
      {
        List<ItemLevelCount> collection = this._locationTotalAliveUnits.Collection;
        LocationUnitEatLogic.Statistic[] statisticArray = new LocationUnitEatLogic.Statistic[collection.Count];
        Pirates.Managers.BuffValue buffValue = _buffManager.GetBuffValue(GameObjectType.Unit, GameActionType.Consumption, BuffType.Rate, false);
        for (int index = 0; index < collection.Count; ++index)
        {
          ItemLevelCount idLevelCount = collection[index];
          double upkeep = this._unitRecord.GetById(idLevelCount.id).GetLevelInfo(idLevelCount.level).upkeep;
          statisticArray[index] = new LocationUnitEatLogic.Statistic()
          {
            id = idLevelCount.id,
            level = idLevelCount.level,
            count = idLevelCount.count,
            upkeep = upkeep * idLevelCount.count,
            upkeepBuffed = buffValue.Calculate(upkeep * idLevelCount.count)
          };
        }
        return statisticArray;
      }
    }

    /// <summary>
    /// Only a real change stores the flag and notifies, so repeated calls with the same value are
    /// silent.
    /// </summary>
    public void SetConsumptionPerPerfomance(bool isValid)
    {
      if (isValid == this._sufficientFoodProduction)
        return;
      this._sufficientFoodProduction = isValid;
      this._onSufficientFoodchange.Invoke(this._sufficientFoodProduction);
    }

    private void OnTotalAliveUnitsChange()
    {
      // Sums each entry's per-level upkeep from the unit record times its count.
      double total = 0.0;
      foreach (ItemLevelCount itemLevelCount in ListPool.Enumerable<ItemLevelCount>(this._locationTotalAliveUnits.Collection))
      {
        double upkeep = this._unitRecord.GetById(itemLevelCount.id).GetLevelInfo(itemLevelCount.level).upkeep;
        total += upkeep * itemLevelCount.count;
      }
      this._totalFoodConsumption = total;
    }

    public override void Dispose()
    {
      base.Dispose();
      this._locationTotalAliveUnits.CHANGE -= new Action(this.OnTotalAliveUnitsChange);
    }

    public class Statistic
    {
      public int id;
      public int level;
      public int count;
      public double upkeep;
      public double upkeepBuffed;
    }
  }
}
