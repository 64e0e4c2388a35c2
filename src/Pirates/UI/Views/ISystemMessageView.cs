/*
 * Extends the inbox message view with an image, text and send time, plus SetData taking a whole
 * SystemMessage.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
	public interface ISystemMessageView : IInBoxMessageBaseView
	{
		Sprite MessageImage
		{
			get;set;
		}

		string MessageText
		{
			get;set;
		}

		string SendTime
		{
			get;set;
		}

		void SetData(SystemMessage message);
	}
}
