/*
 * Carries the localization keys and callbacks for the clan shop info popup. The key constructor
 * leaves both callbacks null, so callers set CallAction and CloseCallback afterwards when they
 * need them.
 */
using Pirates.Managers;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Windows
{
	public class ClanShopInfoPopupData : WindowData
	{
		public string TitleKey;
		public string MessageKey1;
		public string MessageKey2;
		public string ButtonKey;
		public ConfirmationWindowCallback CallAction;
		public ConfirmationWindowCallback CloseCallback;
		
		public ClanShopInfoPopupData()
		{
			
		}
		
		public ClanShopInfoPopupData(string titleKey,string messageKey1,string messageKey2, string buttonKey)
		{
			TitleKey = titleKey;
			MessageKey1 = messageKey1;
			MessageKey2 = messageKey2;
			ButtonKey = buttonKey;
		}
	}
}
