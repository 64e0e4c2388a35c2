/*
 * Contract for a predicate that tests an ActionsRewardRecord and returns true when it matches.
 */
namespace Pirates.Records
{
    public interface IMatchActionRewardRecord
    {
        bool Match(ActionsRewardRecord record);
    }
}
