/*
 * Holds the write-message caption and the message rows for the clan wall window.
 */
namespace Pirates.UI.Windows
{

	public class ClanWallEntity
	{
		public string WriteMessage;
		public System.Collections.Generic.List<ClanWallMessageEntity> Items;
	}
}
