/*
 * Defines artefact data and a table of values for each attack type and defense type pair, with
 * lookups that filter the table by one side and sort by the other. Each lookup collects matches in
 * a pooled list, orders them with LINQ, copies them to a new array and returns the list to the
 * pool before returning.
 */
namespace Records.Initialization
{
	using System.Linq;
	using Pirates;
	using Utilities;
	
	public class ArtefactInfoRecord
	{
	    public int id;
	    public int type;
	    public int useType;
	    public int time;
	    public int multiplier;
	    public int radius;
	    public int percent;
	    public int buildingId;
	    public int usabilityType;
	    public string name;
	    public string description;
	    public string descriptionShort;
	    public string sourceImage;
	    public int spellActionId;
	}
	
	public class AttackDefenseDependenceItem
	{
	    public int attackType;
	    public int defenseType;
	    public int value;
	}
	
	public class AttackDefenseDependenceRecordMap
	{
	    private AttackDefenseDependenceItem[] _collection;

	    public void Parse(AttackDefenseDependenceItem[] data)
	    {
	        // Null data becomes an empty array, so lookups then return empty arrays.
	        if (data == null)
	        {
	            _collection = new AttackDefenseDependenceItem[0];
	            return;
	        }
	        _collection = data;   
	    }

	    /// <summary>
	    /// Needs Parse first. Entries (attack 1, defense 2), (1, 0) and (3, 0) queried with attack
	    /// type 1 give (1, 0) then (1, 2).
	    /// </summary>
	    public AttackDefenseDependenceItem[] GetAttackTypeDependence(int attackType)
	    {
	        var list = ListPool<AttackDefenseDependenceItem>.Pop();
	        foreach (var item in _collection)
	        {
	            if (item.attackType == attackType)
	                list.Add(item);
	        }
	        var ordered = list.OrderBy(x => x.defenseType);
	        var result = ordered.ToArray();
	        // The array is built before Push because the list goes back to the pool and may be
	        // reused.
	        ListPool<AttackDefenseDependenceItem>.Push(list);
	        return result;
	    }

	    /// <summary>
	    /// Mirror of the attack lookup: filters by defense type and orders by attack type.
	    /// </summary>
	    public AttackDefenseDependenceItem[] GetDefenseTypeDependence(int defenseType)
	    {
	        var list = ListPool<AttackDefenseDependenceItem>.Pop();
	        foreach (var item in _collection)
	        {
	            if (item.defenseType == defenseType)
	                list.Add(item);
	        }
	        var ordered = list.OrderBy(x => x.attackType);
	        var result = ordered.ToArray();
	        ListPool<AttackDefenseDependenceItem>.Push(list);
	        return result;
	    }
	}
}     
