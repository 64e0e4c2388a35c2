/*
 * Holds the pool of units available to the location, one ItemLevelCount per unit id and level
 * under an Int2HashCode key. Parce rebuilds the pool from server data and raises POOL_CHANGE then
 * PARCE. The add, remove and validate methods adjust single entries and raise POOL_CHANGE.
 * Read-only views split the pool by unit record type into utKeeker units and all others, and count
 * distinct entries.
 */
using Common.Data;
using Common.Utilities;
using Injection;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Locations.Logics.Train
{
  public class LocationUnitPool : LocationLogic
  {
    private readonly OneListener _onPoolChange = new OneListener();
    private readonly OneListener _onParce = new OneListener();
    /// <summary>
    /// Entries may be the caller's own objects. Parce, AddUnitPack and ValidateUnit store the first
    /// object for a key as given, so later count changes alter that object.
    /// </summary>
    private readonly Dictionary<int, ItemLevelCount> _pool = new Dictionary<int, ItemLevelCount>();

    public event Action POOL_CHANGE
    {
      add
      {
        this._onPoolChange.Add(value);
      }
      remove
      {
        this._onPoolChange.Remove(value);
      }
    }

    public event Action PARCE
    {
      add
      {
        this._onParce.Add(value);
      }
      remove
      {
        this._onParce.Remove(value);
      }
    }

    [Inject]
    private UnitRecordMap _unitRecordMap;

    protected override void Initialize()
    {
      base.Initialize();
      this._pool.Clear();
    }

    /// <summary>
    /// Null leaves the pool as it is and raises nothing. Duplicate pairs in the array add into the
    /// first stored object: two entries of 3 and 2 for the same id and level give 5.
    /// </summary>
    public void Parce(ItemLevelCount[] availableUnits)
    {
      if (availableUnits == null)
        return;
      this._pool.Clear();
      foreach (ItemLevelCount availableUnit in availableUnits)
      {
        int hashCode = Int2HashCode.GetHashCode(availableUnit.id, availableUnit.level);
        if (!this._pool.ContainsKey(hashCode))
          this._pool.Add(hashCode, availableUnit);
        else
          this._pool.GetValue<int, ItemLevelCount>(hashCode).count += availableUnit.count;
      }
      this._onPoolChange.Invoke();
      this._onParce.Invoke();
    }

    public void AddUnitPack(ItemLevelCount[] createdUnits)
    {
      // Null or empty input returns before raising POOL_CHANGE.
      if (createdUnits == null || createdUnits.Length == 0)
        return;
      foreach (ItemLevelCount createdUnit in createdUnits)
      {
        int hashCode = Int2HashCode.GetHashCode(createdUnit.id, createdUnit.level);
        if (!this._pool.ContainsKey(hashCode))
          this._pool.Add(hashCode, createdUnit);
        else
          this._pool.GetValue<int, ItemLevelCount>(hashCode).count += createdUnit.count;
      }
      this._onPoolChange.Invoke();
    }

    /// <summary>
    /// Sets the stored count to the given one instead of adding to it: a stored 7 validated with 4
    /// becomes 4.
    /// </summary>
    public void ValidateUnit(ItemLevelCount unit)
    {
      int hashCode = Int2HashCode.GetHashCode(unit.id, unit.level);
      if (!this._pool.ContainsKey(hashCode))
        this._pool.Add(hashCode, unit);
      else
        this._pool.GetValue<int, ItemLevelCount>(hashCode).count = unit.count;
      this._onPoolChange.Invoke();
    }

    public void AddUnit(int id, int level)
    {
      int hashCode = Int2HashCode.GetHashCode(id, level);
      if (!this._pool.ContainsKey(hashCode))
        this._pool.Add(hashCode, new ItemLevelCount(id, level, 1));
      else
        ++this._pool.GetValue<int, ItemLevelCount>(hashCode).count;
      this._onPoolChange.Invoke();
    }

    /// <summary>
    /// Takes one unit away and drops the entry at zero or below. An unknown pair changes nothing
    /// but still raises POOL_CHANGE.
    /// </summary>
    public void RemoveUnit(int id, int level)
    {
      int hashCode = Int2HashCode.GetHashCode(id, level);
      ItemLevelCount itemLevelCount;
      if (this._pool.TryGetValue(hashCode, out itemLevelCount))
      {
        itemLevelCount.count--;
        if (itemLevelCount.count <= 0)
          this._pool.Remove(hashCode);
      }
      this._onPoolChange.Invoke();
    }

    public void AddUnit(int id, int level, int count)
    {
      int hashCode = Int2HashCode.GetHashCode(id, level);
      if (!this._pool.ContainsKey(hashCode))
        this._pool.Add(hashCode, new ItemLevelCount(id, level, count));
      else
        this._pool.GetValue<int, ItemLevelCount>(hashCode).count += count;
      this._onPoolChange.Invoke();
    }

    /// <summary>
    /// Removing more than is held drops the entry rather than keeping a negative count: 3 minus 5
    /// removes it.
    /// </summary>
    public void RemoveUnit(int id, int level, int count)
    {
      int hashCode = Int2HashCode.GetHashCode(id, level);
      ItemLevelCount itemLevelCount;
      if (this._pool.TryGetValue(hashCode, out itemLevelCount))
      {
        itemLevelCount.count -= count;
        if (itemLevelCount.count <= 0)
          this._pool.Remove(hashCode);
      }
      this._onPoolChange.Invoke();
    }

    public int GetUnitCountByIdLevel(int id, int level)
    {
      int hashCode = Int2HashCode.GetHashCode(id, level);
      ItemLevelCount itemLevelCount;
      if (this._pool.TryGetValue(hashCode, out itemLevelCount))
        return itemLevelCount.count;
      return 0;
    }

    /// <summary>
    /// Lazy query: the filter runs on each enumeration against the live pool and looks up every
    /// entry's unit record.
    /// </summary>
    public IEnumerable<ItemLevelCount> SpyUnits
    {
      get
      {
        return ( this._pool.Values
            .Where(u => this._unitRecordMap.GetById(u.id).type == UnitType.utKeeker));
      }
    }

    public IEnumerable<ItemLevelCount> AttakUnits
    {
      get
      {
        return ( this._pool.Values
            .Where(u => this._unitRecordMap.GetById(u.id).type != UnitType.utKeeker));
      }
    }

    /// <summary>
    /// Returns a new list on each read, so callers may change it without affecting the pool.
    /// </summary>
    public List<ItemLevelCount> Collection
    {
      get
      {
        return this._pool.Values.ToList<ItemLevelCount>();
      }
    }

    /// <summary>
    /// Number of distinct id and level entries, not the number of units.
    /// </summary>
    public int TotalPoolSlots
    {
      get
      {
        return this._pool.Count;
      }
    }

    /// <summary>
    /// Counts entries, not units, whose record type is not utKeeker.
    /// </summary>
    public int TotalPoolSlotsWithoutKeeker
    {
      get
      {
        int slots = 0;
        using (Dictionary<int, ItemLevelCount>.ValueCollection.Enumerator enumerator = this._pool.Values.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            if (this._unitRecordMap.GetById(enumerator.Current.id).type != UnitType.utKeeker)
              ++slots;
          }
        }
        return slots;
      }
    }
  }
}
