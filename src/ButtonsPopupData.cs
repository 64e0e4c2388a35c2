/*
 * Carries four string keys and two confirmation callbacks as data for a window.
 */
using UnityEngine;
using Pirates.Managers;
using Pirates.UI;



public class ButtonsPopupData : WindowData
{
	public string TitleKey;
	public string MessageKey1;
	public string MessageKey2;
	public string ButtonKey;
	
	public Pirates.UI.WindowsData.ConfirmationWindowCallback CallAction;
	public Pirates.UI.WindowsData.ConfirmationWindowCallback CloseCallback;
	
	public  ButtonsPopupData ()
	{
	}
	
	/// <summary>
	/// Sets only the keys, so CallAction and CloseCallback stay null until they are assigned
	/// separately.
	/// </summary>
	public  ButtonsPopupData (string titleKey, string messageKey1, string messageKey2, string buttonKey)
	{
		TitleKey = titleKey;
		MessageKey1 = messageKey1;
		MessageKey2 = messageKey2;
		ButtonKey = buttonKey;
	}
}
