/*
 * Keeps the location's count of living units per unit id and level as a list of ItemLevelCount
 * entries. Parce replaces the list from server data. The training, treatment and killed-unit
 * events, as well as AddUnitsFromThing, merge counts into it by id and level, and RemoveUnits
 * takes counts out. Every change raises CHANGE, which LocationUnitEatLogic uses to recompute food
 * consumption.
 */
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Logics.Train;
using Locations.Managers;
using Locations.Supports;
using Net.Summary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Locations.Logics
{
  public class LocationTotalAliveUnits : LocationLogic
  {
    private List<ItemLevelCount> _collection = new List<ItemLevelCount>();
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
    private LocationUnitTrainLogic _locationUnitTrainLogic;

    [Inject]
    private LocationUnitTreatmentLogic _locationUnitTreatmentLogic;

    [Inject]
    private LocationKilledUnitManager _locationKilledUnitManager;

    protected override void Initialize()
    {
      // All three sources report units to add and go through the same merge. For example, a
      // finished training of 5 units of id 3, level 2 raises that entry's count by 5, or creates
      // the entry with 5.
      base.Initialize();
      this._locationUnitTrainLogic.FINISH_TRAIN_UNITS += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationUnitTreatmentLogic.FINISH_TREAT_UNITS += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
      this._locationKilledUnitManager.KILLED_UNITS_REMOVE += new Action<ItemLevelCount[]>(this.OnUnitsCountChange);
    }

    /// <summary>
    /// A null array leaves the current list untouched and raises no CHANGE. Otherwise the list is
    /// replaced by the given entries exactly as they are, duplicates included.
    /// </summary>
    public void Parce(ItemLevelCount[] totalAlive)
    {
      if (totalAlive == null)
        return;
      this._collection.Clear();
      foreach (ItemLevelCount itemLevelCount in totalAlive)
        this._collection.Add(itemLevelCount);
      this._onChange.Invoke();
    }

    /// <summary>
    /// Same merge as OnUnitsCountChange: a matching id and level gets the count added; otherwise a
    /// new entry copied from the input is appended, so the caller's objects are not kept.
    /// </summary>
    public void AddUnitsFromThing(ItemLevelCount[] units)
    {
      foreach (ItemLevelCount idLevelCount in units)
      {
        ItemLevelCount existing = this._collection.FirstOrDefault<ItemLevelCount>(x =>
        {
          if (x.id == idLevelCount.id)
            return x.level == idLevelCount.level;
          return false;
        });
        if (existing == null)
          this._collection.Add(new ItemLevelCount(idLevelCount.id, idLevelCount.level, idLevelCount.count));
        else
          existing.count += idLevelCount.count;
      }
      this._onChange.Invoke();
    }

    public void RemoveUnits(int id, int level, int count)
    {
      // Subtracts count from matching entries and stops at the first one that drops to zero or
      // below, which is then removed. With 5 units, removing 3 leaves 2, while removing 7 drops
      // the entry. No match changes nothing but still raises CHANGE.
      bool removeEntry = false;
      ItemLevelCount entryToRemove = null;
      using (List<ItemLevelCount>.Enumerator enumerator = this._collection.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ItemLevelCount current = enumerator.Current;
          if (current.id == id && current.level == level)
          {
            current.count -= count;
            if (current.count <= 0)
            {
              removeEntry = true;
              entryToRemove = current;
              break;
            }
          }
        }
      }
      // Removal waits until enumeration ends, since changing a List while enumerating it throws.
      if (removeEntry)
        this._collection.Remove(entryToRemove);
      this._onChange.Invoke();
    }

    /// <summary>
    /// Live list, not a copy; callers that change it bypass CHANGE.
    /// </summary>
    public List<ItemLevelCount> Collection
    {
      get
      {
        return this._collection;
      }
    }

    /// <summary>
    /// Returns the first matching entry's count, or 0 if there is none.
    /// </summary>
    public int GetUnitCountByIdAndLevel(int unitId, int unitLevel)
    {
      ItemLevelCount itemLevelCount = this._collection.FirstOrDefault<ItemLevelCount>(x =>
      {
        if (x.id == unitId)
          return x.level == unitLevel;
        return false;
      });
      return itemLevelCount == null ? 0 : itemLevelCount.count;
    }

    /// <summary>
    /// Sums the counts across all levels of the unit id.
    /// </summary>
    public int GetUnitCountById(int unitId)
    {
      int count = 0;
      for (int index = 0; index < this._collection.Count; ++index)
      {
        if (this._collection[index].id == unitId)
          count += this._collection[index].count;
      }
      return count;
    }

    public int TotalUnitCount
    {
      get
      {
        int total = 0;
        using (List<ItemLevelCount>.Enumerator enumerator = this._collection.GetEnumerator())
        {
          while (enumerator.MoveNext())
            total += enumerator.Current.count;
        }
        return total;
      }
    }

    private void OnUnitsCountChange(ItemLevelCount[] units)
    {
      foreach (ItemLevelCount idLevelCount in units)
      {
        ItemLevelCount existing = this._collection.FirstOrDefault<ItemLevelCount>(x =>
        {
          if (x.id == idLevelCount.id)
            return x.level == idLevelCount.level;
          return false;
        });
        if (existing == null)
          this._collection.Add(new ItemLevelCount(idLevelCount.id, idLevelCount.level, idLevelCount.count));
        else
          existing.count += idLevelCount.count;
      }
      this._onChange.Invoke();
    }
  }
}
