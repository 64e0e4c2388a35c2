/*
 * Counts the location's units per id and level in a dictionary keyed by Int2HashCode of the pair,
 * built from pool units and garrisons. Parce rebuilds it from both sources. Training, treatment
 * and killed-unit events merge further counts in, and RemoveUnits takes counts out. Most changes
 * raise CHANGE, and Dispose drops the three event subscriptions.
 */
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Logics.Train;
using Locations.Managers;
using Locations.Supports;
using Net.Summary;
using Pirates.Utilities;
using System;
using System.Collections.Generic;

namespace Locations.Logics
{
  public class LocationUnitCountLogic : LocationLogic
  {
    /// <summary>
    /// Holds one merged entry per key. Every writer computes the key with Int2HashCode, so lookups
    /// must use it too.
    /// </summary>
    private Dictionary<int, ItemLevelCount> _collection = new Dictionary<int, ItemLevelCount>();
    private readonly OneListener _onChange = new OneListener();

    public event Action CHANGE
    {
      add
      {
        this._onChange.Add(value);
      }
      remove
      {
        this._onChange.Remove(value);
      }
    }

    [Inject]
    private LocationUnitTrainLogic _locationUnittrainLogic;

    [Inject]
    private LocationUnitTreatmentLogic _locationUnitTreatmentLogic;

    [Inject]
    private LocationKilledUnitManager _locationKilledUnitManager;

    protected override void Initialize()
    {
      base.Initialize();
      this._locationUnittrainLogic.FINISH_TRAIN_UNITS += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationUnitTreatmentLogic.FINISH_TREAT_UNITS += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationKilledUnitManager.KILLED_UNITS_REMOVE += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
    }

    /// <summary>
    /// Clears first even when both arrays are null, so a call with no data empties the counts. Pool
    /// units and garrisons for the same id and level add into one entry.
    /// </summary>
    public void Parce(ItemLevelCount[] poolUnits, UnitGarrisonSummary[] garrisons)
    {
      this._collection.Clear();
      if (poolUnits != null)
        this.AddPoolUnits(poolUnits);
      if (garrisons != null)
        this.AddGarrisons(garrisons);
      this._onChange.Invoke();
    }

    /// <summary>
    /// Merges like AddPoolUnits but raises no CHANGE, so listeners only hear of these counts on the
    /// next notifying call.
    /// </summary>
    public void AddUnitsFromThing(ItemLevelCount[] poolUnits)
    {
      foreach (ItemLevelCount itemLevelCount in poolUnits)
      {
        int hashCode = Int2HashCode.GetHashCode(itemLevelCount.id, itemLevelCount.level);
        if (this._collection.ContainsKey(hashCode))
          this._collection[hashCode].count += itemLevelCount.count;
        else
          this._collection.Add(hashCode, new ItemLevelCount(itemLevelCount.id, itemLevelCount.level, itemLevelCount.count));
      }
    }

    /// <summary>
    /// New entries are fresh objects, so later count changes never touch the caller's array.
    /// </summary>
    private void AddPoolUnits(ItemLevelCount[] poolUnits)
    {
      foreach (ItemLevelCount itemLevelCount in poolUnits)
      {
        int hashCode = Int2HashCode.GetHashCode(itemLevelCount.id, itemLevelCount.level);
        if (this._collection.ContainsKey(hashCode))
          this._collection[hashCode].count += itemLevelCount.count;
        else
          this._collection.Add(hashCode, new ItemLevelCount(itemLevelCount.id, itemLevelCount.level, itemLevelCount.count));
      }
    }

    /// <summary>
    /// Garrisons use unitId as the id, so a garrison of 4 matching a pool entry of 6 gives 10.
    /// </summary>
    private void AddGarrisons(UnitGarrisonSummary[] garrisons)
    {
      foreach (UnitGarrisonSummary garrison in garrisons)
      {
        int hashCode = Int2HashCode.GetHashCode(garrison.unitId, garrison.level);
        if (this._collection.ContainsKey(hashCode))
          this._collection[hashCode].count += garrison.count;
        else
          this._collection.Add(hashCode, new ItemLevelCount(garrison.unitId, garrison.level, garrison.count));
      }
    }

    /// <summary>
    /// Scans the whole dictionary for the key and reduces that entry. If it reaches zero or below,
    /// it is removed after the scan, since removing during enumeration throws. A missing key
    /// changes nothing but still raises CHANGE.
    /// </summary>
    public void RemoveUnits(int id, int level, int count)
    {
      bool removeEntry = false;
      int hashCode = Int2HashCode.GetHashCode(id, level);
      using (Dictionary<int, ItemLevelCount>.Enumerator enumerator = this._collection.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, ItemLevelCount> current = enumerator.Current;
          if (current.Key == hashCode)
          {
            current.Value.count -= count;
            if (current.Value.count <= 0)
              removeEntry = true;
          }
        }
      }
      if (removeEntry)
        this._collection.Remove(hashCode);
      this._onChange.Invoke();
    }

    /// <summary>
    /// Handler for all three subscribed events; each reported count is added, never subtracted.
    /// </summary>
    private void OnUnitsCountChange(ItemLevelCount[] trainedUnits)
    {
      foreach (ItemLevelCount trainedUnit in trainedUnits)
      {
        int hashCode = Int2HashCode.GetHashCode(trainedUnit.id, trainedUnit.level);
        if (this._collection.ContainsKey(hashCode))
          this._collection[hashCode].count += trainedUnit.count;
        else
          this._collection.Add(hashCode, new ItemLevelCount(trainedUnit.id, trainedUnit.level, trainedUnit.count));
      }
      this._onChange.Invoke();
    }

    public int GetUnitCountByIdAndLevel(int unitId, int unitLevel)
    {
      int count = 0;
      ItemLevelCount itemLevelCount;
      // A missing pair gives 0.
      if (this._collection.TryGetValue(Int2HashCode.GetHashCode(unitId, unitLevel), out itemLevelCount))
        count = itemLevelCount.count;
      return count;
    }

    /// <summary>
    /// Sum over every id and level.
    /// </summary>
    public int TotalUnitCount
    {
      get
      {
        int total = 0;
        using (Dictionary<int, ItemLevelCount>.ValueCollection.Enumerator enumerator = this._collection.Values.GetEnumerator())
        {
          while (enumerator.MoveNext())
            total += enumerator.Current.count;
        }
        return total;
      }
    }

    /// <summary>
    /// Live view of the dictionary's values, not a copy.
    /// </summary>
    public IEnumerable<ItemLevelCount> Collection
    {
      get
      {
        return this._collection.Values;
      }
    }

    /// <summary>
    /// Removes the three subscriptions made in Initialize, after the base cleanup.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      this._locationUnittrainLogic.FINISH_TRAIN_UNITS -= new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationUnitTreatmentLogic.FINISH_TREAT_UNITS -= new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationKilledUnitManager.KILLED_UNITS_REMOVE -= new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
    }
  }
}
