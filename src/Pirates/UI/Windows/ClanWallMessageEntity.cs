/*
 * One wall message row. It holds the sender and message ids for the row buttons, the display
 * texts, the sender icon and whether the delete button shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
	public class ClanWallMessageEntity
	{
		public int UserId;
		public int MessageId;
		public AsyncSprite Icon;
		public string Name;
		public string Status;
		public string Time;
		public string Date;
		public string Remove;
		public string Message;
		public bool EnableRemove;
	
		public string WriteMessage;
	
		
	}
}
