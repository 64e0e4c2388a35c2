/*
 * Table cell that also carries a settable row index and a dimension-changed event.
 */
namespace Tacticsoft
{
	public interface IExtendedTableViewCell : ITableViewCell
	{
		ExtendedTableViewCellDimensionChangedEvent CellDimensionChanged { get; }
		int Row { get; set; }
	}
}
