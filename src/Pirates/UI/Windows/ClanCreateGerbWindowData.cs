/*
 * WindowData subtype that adds a single string key, GerbKey, and nothing else.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{

	public class ClanCreateGerbWindowData : WindowData
	{
		public string GerbKey;
	}

}
