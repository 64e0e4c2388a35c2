/*
 * Supplies a table view with its row count and the cell for each row.
 */
namespace Tacticsoft
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView (ITableView tableView);
		ITableViewCell GetCellForRowInTableView (ITableView tableView, int row);
	}
}
