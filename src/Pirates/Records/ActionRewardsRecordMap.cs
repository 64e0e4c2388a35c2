/*
 * Stores reward records and returns those that a caller-supplied matcher accepts. Parse copies the
 * incoming sequence into an array. GetRecords scans that array, keeps each record whose Match
 * returns true and returns the kept records as a new array. MatchActionRecord is one such matcher:
 * it compares each record against a Filter record.
 */
namespace Pirates.Records
{
	using System.Collections.Generic;
	using System.Linq;
	using Common.Data;
	using Pirates.Types;
	using global::Utilities.ExtensionsMethods;

	public class ActionRewardsRecordMap
	{
	    private ActionsRewardRecord[] _actionRewardRecords;

	    public void Parse(IEnumerable<ActionsRewardRecord> data)
	    {
	        // A null input leaves any previously parsed records in place.
	        if(data == null)
	            return;

	        _actionRewardRecords = data.ToArray();
	    }

	    public ActionsRewardRecord[] GetRecords(IMatchActionRewardRecord match)
	    {
	        // Returns null, not an empty array, when nothing was parsed, the stored array is empty
	        // or no matcher is given.
	        if (_actionRewardRecords.IsNullOrEmpty() || match == null)
                return null;

	        var filteredRecords = ListPool.Pop<ActionsRewardRecord>();
	        for (int i = 0; i < _actionRewardRecords.Length; i++)
	        {
	            if(match.Match(_actionRewardRecords[i]))
                    filteredRecords.Add(_actionRewardRecords[i]);
	        }

	        return filteredRecords.ToArray();
	    }
	}

	public class ActionsRewardRecord
	{
	    public GameObjectType actor;
	    public GameActionType action;
	    public int id;
	    public int level;
	    public ItemLevelCount[] items;
	}

    public class MatchActionRecord:IMatchActionRewardRecord
    {
        public ActionsRewardRecord Filter { get; set; }

        public bool Match(ActionsRewardRecord record)
        {
            // Actor and action must be equal, while a filter id or level of zero or less acts as a
            // wildcard: a filter with id 0 and level 3 accepts every record with the same actor
            // and action at level 3, whatever its id.
            return record != null &&
                   Filter != null &&
                   record.actor == Filter.actor &&
                   record.action == Filter.action &&
                   (record.id == Filter.id || Filter.id <= 0) &&
                   (record.level == Filter.level || Filter.level <= 0);
        }
	}
}
