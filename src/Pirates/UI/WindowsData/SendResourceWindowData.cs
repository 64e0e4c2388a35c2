/*
 * Read-only arguments for opening the send window: the recipient's user id, used for the profile
 * request and the send, and map coordinates used to work out the march time.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class SendResourceWindowData : WindowData
	{
		public SendResourceWindowData(int userId, Point coords)
		{
			_userId = userId;
			_coords = coords;
		}

		public int UserId
		{
			get
			{
				return _userId;
			}
		}

		public Point Coords
		{
			get
			{
				return _coords;
			}
		}

		private readonly int _userId;

		private readonly Point _coords;
	}
}
