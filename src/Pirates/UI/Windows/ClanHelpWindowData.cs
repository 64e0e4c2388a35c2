/*
 * Window data for the clan help window that says which tab to open first.
 */
using Pirates.Managers;
using Pirates.UI.Windows;
using Pirates.Types;
/* Generated code */
namespace Pirates.UI.Windows
{
	public class ClanHelpWindowData : WindowData
	{
		public ClanHelpTabId TabId;

		public ClanHelpWindowData()
		{
		}

		public ClanHelpWindowData(ClanHelpTabId tabId)
		{
			TabId = tabId;
		}
	}
}
