
/*
 * Backs a dynamic scroll list: child count, plus item lookup and update by row.
 */
namespace UnityEngine.UI
{
	public interface IStore
	{
		int ChildCount();
		IDynamicScrollItem GetItem(int row);
		void UpdateItem(int row, IDynamicScrollItem item);
	}
}
