/*
 * Serializable snapshot of one location: its owner, clan, coordinates and bounds, plus the
 * buildings, units, items, cards and pending actions there. Id reads through the owner info. The
 * action helpers filter the actions array, which may be null, or append to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.Records;
using Locations.Data;
using Net;
using Net.Summary;
using Common.Data;

[Serializable]
public class LocationSummary
{
	public int Id
	{
		get
		{
			return ownerInfo.id;
		}
	}

	/// <summary>
	/// Largest building object id, or 0 when there are no buildings; ids 3, 9 and 5 give 9.
	/// </summary>
	public int LastObjectId
	{
		get
		{
			int last = 0;

			if (buildings != null)
			{

				foreach (BuildingSummary building in buildings)
				{
					if (building.objectId > last)
					{
						last = building.objectId;
					}
				}
			}
			return last;
		}
	}

    public Locations.LocationType type;

    public string prefab;

    public LocationBounds bounds;

    public LocationOwnerInfo ownerInfo;

    public LocationOwnerClanInfo ownerClanInfo;

    public Point coords;

    public long fightId;

    public ItemLevelCount[] items;

    public UnitSummary units;

    public SpellSummary spells;

    public BuildingSummary[] buildings;

    public BonusesUpdateSummary bonuses;

    public HeroInfoSummary heroInfo;

    public InventorySummary heroInventory;

    public IdLevel[] cards;

    public ActionSummary[] actions;

    public IdLevelTotalTime[] activeItems;

    public int remainingTime;

    /// <summary>
    /// Always returns an array, which is empty when nothing matches or actions is null.
    /// </summary>
    public ActionSummary[] GetActions(Pirates.Types.GameObjectType objectType, Pirates.Types.GameActionType actionType)
    {
        List<ActionSummary> actionsCollection = new List<ActionSummary>();

        if (actions != null)
        {
            foreach (ActionSummary actionSummary in actions)
            {
                if (actionSummary.objectType == objectType && actionSummary.actionType == actionType)
                {
                    actionsCollection.Add(actionSummary);
                }
            }
        }
        
        return actionsCollection.ToArray();
    }

    /// <summary>
    /// Возвращение всех действий для данного id
    /// </summary>
    public ActionSummary[] GetActionsByID(int id)
    {
        // Unlike GetActions, a null or empty actions array yields null rather than an empty array.
        if (actions == null || actions.Length == 0)
        {
            return null;
        }

        IEnumerable<ActionSummary> linq = (from i in actions where i.objectId == id select i);

        return linq.ToArray();
    }

    /// <summary>
    /// Copies the array into a list and back, so each call allocates a new array; a null actions
    /// array starts from empty.
    /// </summary>
    public void AddAction(ActionSummary actionSummary)
    {
        List<ActionSummary> list = actions != null ? actions.ToList() : new List<ActionSummary>();
        list.Add(actionSummary);
        actions = list.ToArray();
    }
}
