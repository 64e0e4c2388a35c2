/*
 * Window data that stores the KeyText array given at construction and exposes it read-only through
 * Data.
 */
using Pirates.Managers;
using Pirates.UI.Entity;

namespace Pirates.UI.WindowsData
{
	public class ResearchWindowData : WindowData
	{
		public KeyText[] Data
		{
			get { return _data; }
		}

		private KeyText[] _data;

		public ResearchWindowData(KeyText[] data)
		{
			_data = data;
		}
	}
}
