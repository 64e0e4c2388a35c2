/*
 * Pairs a read-only unit id and level with a Count that callers may change.
 */
namespace Pirates.UI.Views
{
	public interface IUnitIdLevel
	{
		int UnitId { get; }
		int UnitLevel { get; }
		int Count { get; set; }
	}
}
