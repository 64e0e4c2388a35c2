/*
 * Read-only data for a buy popup: title and description keys, icon, type ids and value.
 */
namespace Pirates.UI.WindowsData
{
	public interface IBuyPopupWindowData
	{
		string TitleKey { get; }
		string DescriptionKey { get;}
		string Icon { get; }
		int GameObjectType { get; }
		int GameActionType { get; }
		int Value { get; }
	}
}
