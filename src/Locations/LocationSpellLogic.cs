/*
 * Keeps the spell objects of a location, keyed by object id. Instances are created through the
 * injected factory and handed back to it when they are removed. Every Add overload funnels into
 * AddInternal, which builds the instance, fills in its content and position, and registers it.
 * Remove, RemoveAll and Dispose all return instances to the factory.
 */
using Common.Data;
using Common.Utilities;
using Injection;
using Locations.Logics;
using Locations.Supports;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System;
using System.Collections.Generic;

namespace Locations
{
  public class LocationSpellLogic : LocationLogic
  {
    /// <summary>
    /// Scratch point reused by every AddInternal call and overwritten on each add. Because it is
    /// static, it is shared by all instances of this logic.
    /// </summary>
    private static readonly PointF HelpPoint = new PointF(0.0f, 0.0f);
    private static readonly List<LocationSpell> HelpList = new List<LocationSpell>(8);
    /// <summary>
    /// Maps object id to its spell. Dictionary.Add in AddInternal throws if the same object id is
    /// added twice, so callers must Remove first.
    /// </summary>
    private readonly Dictionary<int, LocationSpell> _collection = new Dictionary<int, LocationSpell>();
    [Inject]
    private LocationObjectFactory _factory;

    public T Add<T>(int objectId, int spellId, int level, PointF point) where T : LocationSpell
    {
      return this.AddInternal<T>(objectId, spellId, level, point.x, point.y);
    }

    public T Add<T>(int objectId, int spellId, int level, float x, float y) where T : LocationSpell
    {
      return this.AddInternal<T>(objectId, spellId, level, x, y);
    }

    public LocationSpell Add(int objectId, int spellId, int level, PointF point)
    {
      return this.AddInternal<LocationSpell>(objectId, spellId, level, point.x, point.y);
    }

    public LocationSpell Add(int objectId, int spellId, int level, float x, float y)
    {
      return this.AddInternal<LocationSpell>(objectId, spellId, level, x, y);
    }

    /// <summary>
    /// The position is written into the shared scratch point before the instance is created, then
    /// assigned to PositionF. Registration comes last, so a duplicate id throws only after the
    /// factory has already produced the instance.
    /// </summary>
    public T AddInternal<T>(int objectId, int spellId, int level, float x, float y) where T : LocationSpell
    {
      LocationSpellLogic.HelpPoint.SetTo(x, y);
      T instance = this._factory.Instantiate<T>();
      instance.SetContent(objectId, spellId, level);
      instance.PositionF = LocationSpellLogic.HelpPoint;
      this._collection.Add(objectId, instance);
      return instance;
    }

    public bool Remove(int objectId)
    {
      LocationSpell locationSpell;
      // An unknown id returns false without touching the factory.
      if (!this._collection.TryGetValue(objectId, out locationSpell))
        return false;
      this._collection.Remove(objectId);
      this._factory.Dispose(locationSpell);
      return true;
    }

    public bool Remove(LocationSpell spell)
    {
      // Uses the spell's Id as the dictionary key, so it only finds spells whose Id equals the
      // objectId they were added under.
      return this.Remove(spell.Id);
    }

    public void RemoveAll()
    {
      this.DisposeAll();
    }

    public override void Dispose()
    {
      this.DisposeAll();
      base.Dispose();
    }

    protected override void Initialize()
    {
      base.Initialize();
      this.LogicTick += new Action(this.LogicTickHandler);
    }

    private void LogicTickHandler()
    {
    }

    private void DisposeAll()
    {
      // Each stored spell goes back to the factory before the dictionary is cleared, since
      // clearing inside the loop would invalidate the enumerator.
      using (Dictionary<int, LocationSpell>.ValueCollection.Enumerator enumerator = this._collection.Values.GetEnumerator())
      {
        while (enumerator.MoveNext())
          this._factory.Dispose(enumerator.Current);
      }
      this._collection.Clear();
    }
  }
}
